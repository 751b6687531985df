/*
 * Round-trips the SDK's storage helpers in the editor: ObjectStorage's keyed objects with commit
 * and release, SharedPreferences with queued removals, and the XML and binary file utilities.
 * AppConfig serves as a plain serialisable object throughout. The storage and preference tests
 * first clear whatever earlier runs may have left, using Truncate and RemoveAll. They then check
 * persistence by reading back through a new instance.
 */
using System.Collections;
using Ixdalor.Core.Base.Util;
using Ixdalor.Core.SDK;
using UnityEngine;
using Xunit;

namespace Ixdalor.Tests
{
    public class StorageTests
    {
        public StorageTests()
        {
            Engine.Editor();
        }

        private static AppConfig Config(string appId)
        {
            return new AppConfig { appId = appId };
        }

        [Fact]
        public void ObjectStorageKeepsCommittedObjectsAcrossANewInstance()
        {
            var storage = ObjectStorage.GetInstance("scores");
            storage.Truncate();
            storage.Store("a", Config("1"));
            storage.Store("b", Config("2"));
            Assert.True(storage.Commit());
            storage.Release();
            // After Release the instance can no longer load, so a new instance is needed to read
            // the store.
            Assert.Throws<Exception>(() => storage.Load<AppConfig>("a"));

            storage = ObjectStorage.GetInstance("scores");
            Assert.Equal("1", storage.Load<AppConfig>("a").appId);
            Assert.Equal(2, storage.CountAll());
            // The ids are sorted before comparing, so the test does not depend on the order
            // LoadAll returns them in.
            Assert.Equal(new[] { "1", "2" }, storage.LoadAll<AppConfig>().Select(c => c.appId).OrderBy(s => s));
            // A key that was never stored gives null rather than throwing.
            Assert.Null(storage.Load<AppConfig>("missing"));

            storage.Remove("a");
            Assert.True(storage.Commit());
            storage.Release();
            storage = ObjectStorage.GetInstance("scores");
            // The removal was committed, so a fresh instance no longer has key a.
            Assert.Null(storage.Load<AppConfig>("a"));
            Assert.True(storage.Truncate());
            Assert.Equal(0, ObjectStorage.GetInstance("scores").CountAll());
            Assert.Throws<ArgumentException>(() => storage.Store("", Config("3")));
        }

        [Fact]
        public void SharedPreferencesSaveUpdatesAndPendingRemovals()
        {
            var prefs = new SharedPreferences("prefs");
            Assert.True(prefs.RemoveAll());
            prefs.SetInt("level", 3);
            prefs.SetString("name", "ann");
            prefs.SetString("gone", "x");
            Assert.True(prefs.Save());
            prefs.Remove("gone");
            // A pending removal reads as an empty string at once, before Save is called.
            Assert.Equal(string.Empty, prefs.GetString("gone"));
            Assert.True(prefs.Save());

            var again = new SharedPreferences("prefs");
            Assert.Equal(3, again.GetInt("level"));
            Assert.Equal("ann", again.GetString("name"));
            Assert.False(again.GetPreferences().ContainsKey("gone"));

            // a removal stays queued after a save, so a later save removes the key once more
            again.SetString("gone", "back");
            Assert.True(again.Save());
            prefs.SetInt("level", 4);
            Assert.True(prefs.Save());
            // again wrote gone=back, but prefs still queues its earlier removal of gone, so its
            // save of level 4 deletes the key a second time.
            Assert.False(new SharedPreferences("prefs").GetPreferences().ContainsKey("gone"));

            // a set after a remove cancels the removal
            prefs.Remove("name");
            prefs.SetString("name", "bo");
            Assert.True(prefs.Save());
            Assert.Equal("bo", new SharedPreferences("prefs").GetString("name"));

            Assert.True(prefs.RemoveAll());
            Assert.Empty(new SharedPreferences("prefs").GetPreferences());
            // RemoveAll empties the preferences but keeps the file, which is named from the
            // Ixdalor- prefix and the preferences name in persistentDataPath.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Ixdalor-prefs.xml")));
        }

        [Fact]
        public void XmlAndBinaryFilesRoundTrip()
        {
            Assert.True(SerializeXmlUtil.Save("xmlFile", Config("x1")));
            Assert.Equal("x1", ((AppConfig)SerializeXmlUtil.Load("xmlFile", typeof(AppConfig))).appId);
            // A file that does not exist loads as null instead of throwing.
            Assert.Null(SerializeXmlUtil.Load("noSuchFile", typeof(AppConfig)));

            SerializeXmlUtil.SaveToAssets("Settings/assetFile", Config("x2"));
            Assert.Equal("x2", ((AppConfig)SerializeXmlUtil.LoadFromAssets("Settings/assetFile", typeof(AppConfig))).appId);
            Assert.Null(SerializeXmlUtil.LoadFromAssets("Settings/noSuchAsset", typeof(AppConfig)));

            string xml = SerializeXmlUtil.toXMLString(Config("x3"));
            Assert.Equal("x3", SerializeXmlUtil.LoadFromXML<AppConfig>(xml).appId);
            // Malformed XML and an empty string also give null.
            Assert.Null(SerializeXmlUtil.LoadFromXML<AppConfig>("<broken"));
            Assert.Null(SerializeXmlUtil.LoadFromXML<AppConfig>(string.Empty));

            // only the editor or a PC player writes files
            Application.platform = RuntimePlatform.Android;
            Assert.Throws<Exception>(() => SerializeXmlUtil.Save("xmlFile", Config("x4")));
            // Puts the platform back to the editor for the rest of the test.
            Engine.Editor();

            // an empty dictionary element leaves the reader at the element after it
            foreach (var dictionaryXml in new[] { "<r><d/><next>x</next></r>", "<r><d><KeyValueItem><Key>k</Key><Value>v</Value></KeyValueItem></d><next>x</next></r>" })
            {
                var reader = System.Xml.XmlReader.Create(new StringReader(dictionaryXml));
                reader.ReadToDescendant("d");
#pragma warning disable CS0618 // obsolete only for Unity's micro mscorlib
                new SerializableDictionary<string, string>().ReadXml(reader);
#pragma warning restore CS0618
                // Checked for both the empty element and an element holding a single item.
                Assert.Equal("next", reader.Name);
            }

            // The Hashtable is saved through the SerializableHashtable wrapper, and Load hands
            // back a plain Hashtable.
            var table = new SerializableHashtable(new Hashtable { { "k", "v" } });
            Assert.True(SerializeBinUtil.Save("binFile", table));
            Assert.Equal("v", ((Hashtable)SerializeBinUtil.Load("binFile"))["k"]);
            Assert.Null(SerializeBinUtil.Load("noSuchBin"));
        }
    }
}
