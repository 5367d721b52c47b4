/*
 * Decodes server replies through Deserializer.DeserializeResponse into the type a REST method
 * declares. Each reply is wrapped in the SOAP-style envelope that Reply builds. In a reply, the
 * "com.ibm.team.repository.typeName" member, not the declared type, picks the class of an item or
 * handle. Array replies, primitive replies and void replies are decoded too. TryReadFault pulls
 * the detail out of a fault body, and a ChangeEvent is written by JSONSerializer.ToJSONString and
 * read back by Deserializer.ReadObject to show that both directions agree on member names, order
 * and handle classes.
 */
using System;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.service.jsondeserializer;
using com.ibm.team.foundation.service.jsonserializer;
using com.ibm.team.process;
using com.ibm.team.repository;
using Xunit;

namespace Tests.json
{
    // Replies and failure bodies in the shape the server stand-in writes (stubs/RepositoryServer/Wire.cs), decoded
    // into the return type a REST interface method declares, as the HTTP engine does.
    public class JsonTransportTests
    {
        /// <summary>
        /// The fragment goes in as the "returnValue" member under a fixed interface and method
        /// name; callers give "type" plus either "value" for one result or "values" for an array.
        /// </summary>
        private static string Reply(string returnValue)
        {
            return "{\"soapenv:Body\":{\"response\":{\"interface\":\"com.ibm.team.repository.service.internal.IContributorRestService\","
                + "\"method\":\"currentContributor\",\"returnValue\":" + returnValue + "}}}";
        }

        [Fact]
        public void ObjectReplyBuildsTheClassesTheTypeNamesName()
        {
            string reply = Reply("{\"type\":\"com.ibm.team.repository.Contributor\",\"value\":{"
                + "\"itemId\":\"_c1\",\"stateId\":\"_s1\",\"com.ibm.team.repository.typeName\":\"com.ibm.team.repository.Contributor\","
                + "\"userId\":\"alice\",\"name\":\"Alice \\\"A\\\" \\u00c4\",\"archived\":true,\"workingCopy\":false,"
                + "\"modifiedBy\":{\"com.ibm.team.repository.typeName\":\"com.ibm.team.repository.ContributorHandle\",\"itemId\":\"_admin\"},"
                + "\"details\":{\"com.ibm.team.repository.typeName\":\"com.ibm.team.repository.ContributorDetailsHandle\",\"itemId\":\"_d1\"},"
                + "\"emailAddress\":null,\"unknownMember\":[1,2]}}");

            Contributor c = Assert.IsType<Contributor>(Deserializer.DeserializeResponse(reply, typeof(Contributor)));
            Assert.Equal("_c1", c.ItemId);
            Assert.Equal("alice", c.UserId);
            Assert.Equal("Alice \"A\" \u00c4", c.Name);
            Assert.True(c.Archived);
            Assert.Null(c.EmailAddress);
            Assert.Equal("com.ibm.team.repository.Contributor", c.TypeName);
            // A nested object named as ContributorHandle becomes that handle class, even though a
            // Contributor would also fit the member.
            ContributorHandle modifiedBy = Assert.IsType<ContributorHandle>(c.ModifiedBy);
            Assert.Equal("_admin", modifiedBy.ItemId);
            Assert.Equal("_d1", Assert.IsType<ContributorDetailsHandle>(c.Details).ItemId);

            // A method declared to return the handle interface gets the class the reply names.
            Assert.IsType<Contributor>(Deserializer.DeserializeResponse(reply, typeof(IContributorHandle)));
        }

        [Fact]
        public void ArrayReplyFillsAnArrayOfTheDeclaredElementType()
        {
            // The second team has neither projectArea nor internalAdmins, so those properties keep
            // their defaults; the null at the end of this test relies on that.
            string reply = Reply("{\"type\":\"com.ibm.team.process.TeamArea\",\"values\":["
                + "{\"itemId\":\"_t1\",\"name\":\"Team 1\",\"archived\":false,"
                + "\"projectArea\":{\"com.ibm.team.repository.typeName\":\"com.ibm.team.process.ProjectAreaHandle\",\"itemId\":\"_p\"},"
                + "\"internalAdmins\":[{\"com.ibm.team.repository.typeName\":\"com.ibm.team.repository.ContributorHandle\",\"itemId\":\"_u1\"},"
                + "{\"com.ibm.team.repository.typeName\":\"com.ibm.team.repository.Contributor\",\"itemId\":\"_u2\",\"name\":\"Bob\"}]},"
                + "{\"itemId\":\"_t2\",\"name\":\"Team 2\",\"archived\":true}]}");

            TeamArea[] teams = Assert.IsType<TeamArea[]>(Deserializer.DeserializeResponse(reply, typeof(TeamArea[])));
            Assert.Equal(2, teams.Length);
            Assert.Equal("Team 1", teams[0].Name);
            Assert.Equal("_p", Assert.IsType<ProjectAreaHandle>(teams[0].ProjectArea).ItemId);
            // One array can hold different classes: its first element is named as a handle and its
            // second as a full Contributor carrying a name.
            Assert.IsType<ContributorHandle>(teams[0].InternalAdmins[0]);
            Assert.Equal("Bob", Assert.IsType<Contributor>(teams[0].InternalAdmins[1]).Name);
            Assert.True(teams[1].Archived);
            Assert.Null(teams[1].InternalAdmins);
        }

        [Fact]
        public void PrimitiveAndVoidReplies()
        {
            // 1234567890123 is larger than the int range, so it must be read as a 64-bit long;
            // Assert.Equal compares it against a boxed long.
            Assert.Equal(1234567890123L, Deserializer.DeserializeResponse(Reply("{\"type\":\"long\",\"value\":1234567890123}"), typeof(long)));
            Assert.Equal(true, Deserializer.DeserializeResponse(Reply("{\"type\":\"boolean\",\"value\":true}"), typeof(bool)));
            Assert.Equal("_repoId", Deserializer.DeserializeResponse(Reply("{\"type\":\"string\",\"value\":\"_repoId\"}"), typeof(string)));
            // A "values" array with type "string" fills a string[] whose elements are in the
            // reply's order.
            Assert.Equal(new[] { "a", "b" }, Deserializer.DeserializeResponse(Reply("{\"type\":\"string\",\"values\":[\"a\",\"b\"]}"), typeof(string[])));

            // A void reply decodes to null for void and for reference types, and to the value
            // type's default, 0, for int.
            string none = Reply("{\"type\":\"void\"}");
            Assert.Null(Deserializer.DeserializeResponse(none, typeof(void)));
            Assert.Null(Deserializer.DeserializeResponse(none, typeof(Contributor)));
            Assert.Equal(0, Deserializer.DeserializeResponse(none, typeof(int)));
        }

        [Fact]
        public void FaultBodyGivesMessageClassTraceAndErrorData()
        {
            // The faultstring "Item not found" is not what comes back as the message; the message
            // is taken from the detail's errorMessage instead.
            string body = "{\"soapenv:Body\":{\"soapenv:Fault\":{\"faultcode\":\"soapenv:Server\",\"faultstring\":\"Item not found\","
                + "\"detail\":{\"errorMessage\":\"Item _x not found\",\"errorClass\":\"com.ibm.team.repository.common.ItemNotFoundException\","
                + "\"errorTrace\":\"at server\\n at more\",\"errorData\":{\"claimerData\":[{\"path\":\"/a.txt\"},{\"path\":\"/b.txt\"}]}}}}}";

            string message, errorClass, errorTrace;
            JSONObject errorData;
            Assert.True(Deserializer.TryReadFault(body, out message, out errorClass, out errorTrace, out errorData));
            Assert.Equal("Item _x not found", message);
            Assert.Equal("com.ibm.team.repository.common.ItemNotFoundException", errorClass);
            // The JSON \n escape in errorTrace becomes a real newline character.
            Assert.Equal("at server\n at more", errorTrace);
            JSONArray claimers = Assert.IsType<JSONArray>(errorData.Get("claimerData"));
            Assert.Equal("/b.txt", ((JSONObject)claimers[1]).Get("path"));

            // A body that is not a fault, here HTML, gives false and leaves the out values null.
            Assert.False(Deserializer.TryReadFault("<html>Bad gateway</html>", out message, out errorClass, out errorTrace, out errorData));
            Assert.Null(message);
            Assert.Null(errorData);
        }

        [Fact]
        public void SerializedDtoReadsBackWithItsHandleClasses()
        {
            // The title holds a tab and quotes so that escaping is tested both ways, and
            // EventContributors mixes a full Contributor with a bare handle in one
            // IContributorHandle array.
            ChangeEvent sent = new ChangeEvent
            {
                ItemId = "_e1",
                EventTitle = "Delivered\t\"x\"",
                EventAuthor = new ContributorHandle { ItemId = "_u1" },
                EventContributors = new IContributorHandle[] { new Contributor { ItemId = "_u2", Name = "Bob" }, new ContributorHandle { ItemId = "_u3" } },
                EventProcessArea = new ProjectAreaHandle { ItemId = "_p" },
                Immutable = true,
            };

            string json = JSONSerializer.ToJSONString(sent);
            // EventDescription is never set, and no "eventDescription" member appears in the
            // output at all.
            Assert.DoesNotContain("eventDescription", json);
            // The handle is written with typeName first and itemId second, and this exact
            // substring checks that order.
            Assert.Contains("\"eventAuthor\":{\"com.ibm.team.repository.typeName\":\"com.ibm.team.repository.ContributorHandle\",\"itemId\":\"_u1\"}", json);

            ChangeEvent read = Assert.IsType<ChangeEvent>(Deserializer.ReadObject(json, typeof(ChangeEvent)));
            Assert.Equal("Delivered\t\"x\"", read.EventTitle);
            Assert.True(read.Immutable);
            Assert.Equal("_u1", Assert.IsType<ContributorHandle>(read.EventAuthor).ItemId);
            Assert.Equal("Bob", Assert.IsType<Contributor>(read.EventContributors[0]).Name);
            Assert.Equal("_u3", Assert.IsType<ContributorHandle>(read.EventContributors[1]).ItemId);
            Assert.IsType<ProjectAreaHandle>(read.EventProcessArea);
            // Writing the read-back object yields the same string, so the reader restores every
            // member the writer emitted, with the same classes.
            Assert.Equal(json, JSONSerializer.ToJSONString(read));
        }
    }
}
