/*
 * Checks how a new main window reads its settings. With no registry key it shows the
 * default-settings notice once, takes the defaults and creates the default pictures folder; with
 * stored values it reads them without any message.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace FrameSize.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsTheNoticeAndTakesTheDefaults()
        {
            // false lets the delete pass when the key is absent, and the folder is removed only
            // when empty, so the test can see it being created.
            Registry.CurrentUser.DeleteSubKeyTree(Ui.Key, false);
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "My FrameSize Pictures");
            if (Directory.Exists(folder) && Directory.GetFileSystemEntries(folder).Length == 0) { Directory.Delete(folder); }
            frmMain main = null;

            // Ui.Ok answers the one notice that the constructor shows.
            var texts = Ui.Answering(() => main = new frmMain(), Ui.Ok);

            using (main)
            {
                Assert.StartsWith("FrameSize is currently using default settings", Assert.Single(texts));
                Assert.Equal(480, main.frameWidth);
                Assert.Equal(234, main.frameHeight);
                Assert.Equal(10, main.outputQuality);
                Assert.Equal(folder, main.outputFolder);
                Assert.True(Directory.Exists(folder));
            }
        }

        [Fact]
        public void SavedSettingsAreReadWithoutTheNotice()
        {
            Ui.Seed(800, 600, Path.GetTempPath(), 7, true);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Ui.Key))
            {
                // One slot is written straight to the key, while Top1 is expected to read
                // dateTaken.
                key.SetValue("InfoStampDataTop4", infoStampTypes.cameraModel);
            }

            frmMain main = null;
            Assert.Empty(Ui.Answering(() => main = new frmMain()));

            using (main)
            {
                Assert.Equal(800, main.frameWidth);
                Assert.Equal(600, main.frameHeight);
                Assert.Equal(800m / 600m, main.frameRatio);
                Assert.Equal(Path.GetTempPath(), main.outputFolder);
                Assert.Equal(7, main.outputQuality);
                Assert.True(main.infoStamp);
                Assert.Equal(infoStampTypes.cameraModel, main.infoStampDataTop4);
                Assert.Equal(infoStampTypes.dateTaken, main.infoStampDataTop1);
            }
        }
    }
}
