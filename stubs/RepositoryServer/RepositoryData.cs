// Stand-in for the team repository server, for tests and the example: the data it holds and changes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// Users, process areas, memberships and sessions of the stand-in. Every member takes the lock
    /// <see cref="Sync"/>; the services hold it too while they read, so a reply is built from one
    /// consistent state.
    /// </summary>
    internal sealed class RepositoryData
    {
        public readonly object Sync = new object();

        private readonly List<UserRecord> users = new List<UserRecord>();
        private readonly List<ProcessAreaRecord> areas = new List<ProcessAreaRecord>();
        private readonly Dictionary<string, SessionRecord> sessions = new Dictionary<string, SessionRecord>(StringComparer.Ordinal);

        /// <summary>A new item or state id in the server's form: an underscore and 22 characters.</summary>
        public static string NewId()
        {
            string b64 = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            return "_" + b64.Substring(0, 22).Replace('+', '-').Replace('/', '_');
        }

        #region Users

        public UserRecord AddUser(string userId, string password, string name, string emailAddress)
        {
            if (string.IsNullOrEmpty(userId))
                throw new ArgumentException("A user needs a user id.", "userId");
            lock (Sync)
            {
                if (FindUserByUserId(userId) != null)
                    throw new ArgumentException("The user " + userId + " exists already.", "userId");
                UserRecord user = new UserRecord
                {
                    ItemId = NewId(),
                    StateId = NewId(),
                    Modified = DateTime.UtcNow,
                    UserId = userId,
                    Password = password ?? string.Empty,
                    Name = name ?? userId,
                    EmailAddress = emailAddress ?? string.Empty,
                };
                users.Add(user);
                return user;
            }
        }

        public UserRecord FindUserByUserId(string userId)
        {
            lock (Sync)
            {
                return users.FirstOrDefault(u => string.Equals(u.UserId, userId, StringComparison.Ordinal));
            }
        }

        public UserRecord FindUserByItemId(string itemId)
        {
            lock (Sync)
            {
                return users.FirstOrDefault(u => string.Equals(u.ItemId, itemId, StringComparison.Ordinal));
            }
        }

        public UserRecord RequireUser(string userId)
        {
            UserRecord user = FindUserByUserId(userId);
            if (user == null)
                throw new ArgumentException("No user " + userId + ".", "userId");
            return user;
        }

        public IList<UserRecord> Users
        {
            get { lock (Sync) { return users.ToList(); } }
        }

        /// <summary>The user whose password matches, or null. Archived users can't log in.</summary>
        public UserRecord CheckPassword(string userId, string password)
        {
            lock (Sync)
            {
                UserRecord user = FindUserByUserId(userId);
                if (user == null || user.Archived || !string.Equals(user.Password, password ?? string.Empty, StringComparison.Ordinal))
                    return null;
                return user;
            }
        }

        public void SetPassword(string userId, string password)
        {
            lock (Sync)
            {
                RequireUser(userId).Password = password ?? string.Empty;
            }
        }

        public void SetUserArchived(string userId, bool archived)
        {
            lock (Sync)
            {
                UserRecord user = RequireUser(userId);
                if (user.Archived == archived)
                    return;
                user.Archived = archived;
                Touch(user);
            }
        }

        #endregion

        #region Process areas

        public ProcessAreaRecord AddProjectArea(string name, string summary, string description)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A project area needs a name.", "name");
            lock (Sync)
            {
                ProcessAreaRecord area = NewArea(name, summary, description);
                area.IsProjectArea = true;
                area.ProjectAreaId = area.ItemId;
                areas.Add(area);
                return area;
            }
        }

        public ProcessAreaRecord AddTeamArea(string parentAreaId, string name, string summary, string description)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A team area needs a name.", "name");
            lock (Sync)
            {
                ProcessAreaRecord parent = RequireArea(parentAreaId);
                ProcessAreaRecord area = NewArea(name, summary, description);
                area.IsProjectArea = false;
                area.ParentId = parent.ItemId;
                area.ProjectAreaId = parent.ProjectAreaId;
                areas.Add(area);
                parent.ChildIds.Add(area.ItemId);
                Touch(parent);
                return area;
            }
        }

        public ProcessAreaRecord FindArea(string itemId)
        {
            lock (Sync)
            {
                return areas.FirstOrDefault(a => string.Equals(a.ItemId, itemId, StringComparison.Ordinal));
            }
        }

        public ProcessAreaRecord RequireArea(string itemId)
        {
            ProcessAreaRecord area = FindArea(itemId);
            if (area == null)
                throw new ArgumentException("No process area " + itemId + ".", "itemId");
            return area;
        }

        public IList<ProcessAreaRecord> ProjectAreas
        {
            get { lock (Sync) { return areas.Where(a => a.IsProjectArea).ToList(); } }
        }

        /// <summary>The areas directly below the given one, in the order they were added.</summary>
        public IList<ProcessAreaRecord> ChildrenOf(ProcessAreaRecord area)
        {
            lock (Sync)
            {
                return area.ChildIds.Select(FindArea).ToList();
            }
        }

        /// <summary>The given area and every area below it, parents before children.</summary>
        public IList<ProcessAreaRecord> TreeOf(ProcessAreaRecord root)
        {
            lock (Sync)
            {
                List<ProcessAreaRecord> result = new List<ProcessAreaRecord>();
                AddTree(root, result);
                return result;
            }
        }

        private void AddTree(ProcessAreaRecord area, List<ProcessAreaRecord> result)
        {
            result.Add(area);
            foreach (ProcessAreaRecord child in ChildrenOf(area))
                AddTree(child, result);
        }

        public void SetAreaArchived(string areaId, bool archived)
        {
            lock (Sync)
            {
                ProcessAreaRecord area = RequireArea(areaId);
                if (area.Archived == archived)
                    return;
                area.Archived = archived;
                Touch(area);
            }
        }

        /// <summary>Makes the user a member of the area, or gives an existing member the new roles.</summary>
        public void AddMember(string areaId, string userId, string[] roles)
        {
            lock (Sync)
            {
                ProcessAreaRecord area = RequireArea(areaId);
                UserRecord user = RequireUser(userId);
                string[] roleCopy = (roles ?? new string[0]).ToArray();
                Membership existing = area.Members.FirstOrDefault(m => m.UserItemId == user.ItemId);
                if (existing != null)
                    existing.Roles = roleCopy;
                else
                    area.Members.Add(new Membership { UserItemId = user.ItemId, Roles = roleCopy });
                Touch(area);
            }
        }

        public bool RemoveMember(string areaId, string userId)
        {
            lock (Sync)
            {
                ProcessAreaRecord area = RequireArea(areaId);
                UserRecord user = RequireUser(userId);
                int removed = area.Members.RemoveAll(m => m.UserItemId == user.ItemId);
                if (removed > 0)
                    Touch(area);
                return removed > 0;
            }
        }

        private static ProcessAreaRecord NewArea(string name, string summary, string description)
        {
            return new ProcessAreaRecord
            {
                ItemId = NewId(),
                StateId = NewId(),
                Modified = DateTime.UtcNow,
                Name = name,
                Summary = summary ?? string.Empty,
                Description = description ?? string.Empty,
            };
        }

        private static void Touch(ProcessAreaRecord area)
        {
            area.StateId = NewId();
            area.Modified = DateTime.UtcNow;
        }

        private static void Touch(UserRecord user)
        {
            user.StateId = NewId();
            user.Modified = DateTime.UtcNow;
        }

        #endregion

        #region Sessions

        public SessionRecord OpenSession(UserRecord user)
        {
            lock (Sync)
            {
                SessionRecord session = new SessionRecord { Id = NewSessionId(), UserItemId = user.ItemId, Created = DateTime.UtcNow };
                sessions[session.Id] = session;
                return session;
            }
        }

        /// <summary>The session with this id, or null when there is none (never opened, or ended).</summary>
        public SessionRecord FindSession(string sessionId)
        {
            if (sessionId == null)
                return null;
            lock (Sync)
            {
                SessionRecord session;
                return sessions.TryGetValue(sessionId, out session) ? session : null;
            }
        }

        public bool EndSession(string sessionId)
        {
            if (sessionId == null)
                return false;
            lock (Sync)
            {
                return sessions.Remove(sessionId);
            }
        }

        public int EndAllSessions()
        {
            lock (Sync)
            {
                int count = sessions.Count;
                sessions.Clear();
                return count;
            }
        }

        public int SessionCount
        {
            get { lock (Sync) { return sessions.Count; } }
        }

        private static string NewSessionId()
        {
            return Guid.NewGuid().ToString("N").ToUpperInvariant();
        }

        #endregion
    }
}
