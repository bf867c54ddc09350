using System;
using System.IO;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.unity.common;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Rules of part 008 (the game) that the jobs rest on: saved settings, the account
    /// name and password checks, and going back to the previous scene.</summary>
    [Collection("UnityEngine stand-in")]
    public class Game008Tests : IDisposable
    {
        /// <summary>
        /// Kept so that Dispose can put the variable back once the test has changed it.
        /// </summary>
        private readonly string _savedDataPath = Environment.GetEnvironmentVariable(Application.PersistentDataPathVariable);
        private readonly string _store = NewFolder();
        private readonly string _otherStore = NewFolder();

        public Game008Tests()
        {
            StubEngine.Reset();
            StubEngine.BuildScene = null;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, _savedDataPath);
            Directory.Delete(_store, true);
            Directory.Delete(_otherStore, true);
        }

        private static string NewFolder()
        {
            // The GUID in "N" format adds 32 hex digits with no hyphens, so each folder name is
            // unique.
            string path = Path.Combine(Path.GetTempPath(), "game008-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        private static void OpenStore(string folder)
        {
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, folder);
        }

        [Fact]
        public void LocalStorageKeepsItsValuesWhenTheStoreIsOpenedAgain()
        {
            OpenStore(_store);
            LocalStorage.SetString("LSLOk_AccName", "Player01");
            LocalStorage.SetInt64("LSLOk_AccLPLevel", 7);
            LocalStorage.SetInt64("LSLOk_AccChip", 12345678901L);
            LocalStorage.SetFloat("LS_OFF_BT_3", 123456.5f);
            LocalStorage.SetInt32("LS_HOME_OS", 4, true);

            // Another store knows none of it; the first one, opened again, reads it from its file.
            OpenStore(_otherStore);
            // A key the store lacks gives the default passed in. GetString without a default gives
            // an empty string.
            Assert.Equal(-1, LocalStorage.GetInt32("LS_HOME_OS", -1));
            Assert.Equal("", LocalStorage.GetString("LSLOk_AccName"));

            OpenStore(_store);
            Assert.Equal("Player01", LocalStorage.GetString("LSLOk_AccName"));
            // A value saved with SetInt64 (7) reads back through GetInt32 as 7, not the default
            // 15.
            Assert.Equal(7, LocalStorage.GetInt32("LSLOk_AccLPLevel", 15));
            Assert.Equal(12345678901L, LocalStorage.GetInt64("LSLOk_AccChip"));
            Assert.Equal(123456.5f, LocalStorage.GetFloat("LS_OFF_BT_3", 480000));
            Assert.Equal(4, LocalStorage.GetInt32("LS_HOME_OS", -1));
            // A key that was never set returns the caller's default.
            Assert.Equal("<Blank>", LocalStorage.GetString("LS_OFF_HS_3", "<Blank>"));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("Abcd")]
        [InlineData("Player 01")]
        [InlineData("Player%01")]
        [InlineData("MySysOp1")]
        [InlineData("Abcdefghij0123456789")]
        public void AccountNameCheckRefusesEmptyShortAndWronglyCharacteredNames(string name)
        {
            // The 20-character name is refused here, yet a 20-character password is accepted
            // below. "Abcd" shows that four characters are too few.
            Assert.True(CMyUtils.MyCk_InvalidGameObjName(name));
        }

        [Theory]
        [InlineData("Player01")]
        [InlineData("abc_de-f@g!h#i.j")]
        public void AccountNameCheckAcceptsAGoodName(string name)
        {
            // Underscore, hyphen, @, !, # and dot are all allowed in a name.
            Assert.False(CMyUtils.MyCk_InvalidGameObjName(name));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("Ab1_5")]
        [InlineData("pass word")]
        [InlineData("pässword")]
        [InlineData("Abcdefghij0123456789x")]
        public void PasswordCheckRefusesEmptyShortAndWronglyCharacteredPasswords(string password)
        {
            // Bounds shown by the cases: 5 characters are refused and 7 accepted; 21 are refused
            // and 20 accepted. Spaces and non-ASCII letters are refused.
            Assert.True(CMyUtils.MyCk_InvalidGamePw(password));
        }

        [Theory]
        [InlineData("Secret1")]
        [InlineData("Abcdefghij0123456789")]
        public void PasswordCheckAcceptsAGoodPassword(string password)
        {
            Assert.False(CMyUtils.MyCk_InvalidGamePw(password));
        }

        [Fact]
        public void GoBackReturnsToThePreviousSceneWithItsData()
        {
            // The test runs one frame after each scene call before it reads the scene state.
            SceneManagerUtils.GotoScene("Table", true, true, "room-3");
            StubEngine.RunFrame();
            SceneManagerUtils.GotoScene("Shop", true, false, "shop-data");
            StubEngine.RunFrame();
            Assert.Equal("Shop", SceneManagerUtils.CurrentSceneName);
            Assert.Equal("shop-data", SceneManagerUtils.GetSceneData("Shop"));

            // Going back from Shop should restore Table together with the data it was opened with.
            SceneManagerUtils.GoBack();
            StubEngine.RunFrame();

            Assert.Equal("Table", SceneManagerUtils.CurrentSceneName);
            // The utility's current scene and the engine's active scene must agree.
            Assert.Equal("Table", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal("room-3", SceneManagerUtils.GetSceneData("Table"));
        }
    }
}
