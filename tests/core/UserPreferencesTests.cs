using System;
using System.IO;
using System.Linq;
using com.ibm.team.foundation.core.preferences;
using Xunit;

namespace Tests.core
{
    // The pending changes and change explorer settings are read and written through
    // UserPreferences.GetPreference and SetPreference, one key at a time, on a preferences file
    // that may hold several preferences of the same type.
    public class UserPreferencesTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".prefs");

        public UserPreferencesTests()
        {
            File.WriteAllText(file, "<?xml version=\"1.0\" standalone=\"yes\"?><jazz><view a=\"1\" /><view b=\"2\" /></jazz>");
        }

        public void Dispose()
        {
            File.Delete(file);
        }

        private string[] StoredValues()
        {
            return new UserPreferences(file).GetPreferences("view")
                .SelectMany(p => p.GetAllPropertyNames().Select(k => k + "=" + p.Get(k))).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void ANewKeyKeepsTheOtherPreferencesOfItsType()
        {
            UserPreference pref = UserPreferences.GetPreference(new UserPreferences(file), "view", "c", "3");

            Assert.Equal("3", pref.Get("c"));
            Assert.Equal(new[] { "a=1", "b=2", "c=3" }, StoredValues());
        }

        [Fact]
        public void SettingAKeyKeepsTheOtherPreferencesOfItsType()
        {
            UserPreferences prefs = new UserPreferences(file);
            UserPreferences.SetPreference(prefs, "view", "b", "5");
            UserPreferences.SetPreference(prefs, "view", "c", "6");

            Assert.Equal(new[] { "a=1", "b=5", "c=6" }, StoredValues());
        }
    }
}
