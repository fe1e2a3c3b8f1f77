/*
 * Exercises the options dialog and the options files through the main window, checking both the
 * window's public settings fields and the values kept under the application's registry key. A
 * dialog opened by a click is handled inside the lambda given to Ui.Answering, which sets its
 * controls and presses Ok or Cancel. Settings takes a snapshot of all eighteen values, so a
 * refused or cancelled change or a failed load can be shown to leave every one untouched. Change
 * overwrites them all, so that a load has something to restore.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace FrameSize.Tests
{
    public class OptionsTests : FolderTests
    {
        /// <summary>
        /// Reads a value from the application's registry key, which lets the tests tell what was
        /// stored apart from what the window holds.
        /// </summary>
        static object Stored(string name)
        {
            return Registry.CurrentUser.OpenSubKey(Ui.Key).GetValue(name);
        }

        [Fact]
        public void OkAppliesTheOptionsAndStoresThem()
        {
            string other = Directory.CreateDirectory(Path.Combine(folder, "other")).FullName;
            using (frmMain main = Ui.Shown(folder))
            {
                Ui.Answering(() => Ui.Click(main, "optionsToolStripMenuItem"), f =>
                {
                    // The dialog opens on the values the window started with: 480 by 234, the test
                    // folder and quality 10.
                    Assert.Equal("480", Ui.Field<TextBox>(f, "txtWidth").Text);
                    Assert.Equal("234", Ui.Field<TextBox>(f, "txtHeight").Text);
                    Assert.Equal(folder, Ui.Field<TextBox>(f, "txtOutputFolder").Text);
                    Assert.Equal(10, Ui.Field<TrackBar>(f, "trkQuality").Value);
                    Assert.Equal(infoStampTypes.dateTaken, Ui.Field<ComboBox>(f, "cboInfoStampDataTop1").SelectedItem);
                    // Each of the ten slot lists offers an empty entry first, then the eight stamp
                    // types in this order.
                    foreach (string slot in new[] { "Top1", "Top2", "Top3", "Top4", "Top5", "Bottom1", "Bottom2", "Bottom3", "Bottom4", "Bottom5" })
                    {
                        Assert.Equal(new object[] { "", infoStampTypes.dateTaken, infoStampTypes.timeTaken, infoStampTypes.fileName, infoStampTypes.pictureTitle,
                            infoStampTypes.pictureSubject, infoStampTypes.pictureAuthor, infoStampTypes.cameraMake, infoStampTypes.cameraModel },
                            Ui.Field<ComboBox>(f, "cboInfoStampData" + slot).Items.Cast<object>());
                    }
                    ComboBox top4 = Ui.Field<ComboBox>(f, "cboInfoStampDataTop4");

                    Ui.Field<TextBox>(f, "txtWidth").Text = "800";
                    Ui.Field<TextBox>(f, "txtHeight").Text = "600";
                    Ui.Field<TextBox>(f, "txtOutputFolder").Text = other;
                    Ui.Field<TrackBar>(f, "trkQuality").Value = 5;
                    Ui.Field<CheckBox>(f, "chkInfoStamp").Checked = true;
                    top4.SelectedItem = infoStampTypes.cameraModel;
                    Ui.Field<ComboBox>(f, "cboInfoStampDataBottom1").SelectedItem = infoStampTypes.pictureAuthor;
                    Ui.Field<CheckBox>(f, "chkRightJustifyTop").Checked = true;
                    Ui.Field<Button>(f, "btnOk").PerformClick();
                });

                Assert.Equal(800, main.frameWidth);
                Assert.Equal(600, main.frameHeight);
                // The ratio is recomputed from the new size as a decimal: 800 / 600 = 1.3333…
                Assert.Equal(800m / 600m, main.frameRatio);
                Assert.Equal(other, main.outputFolder);
                Assert.Equal(5, main.outputQuality);
                Assert.True(main.infoStamp);
                Assert.Equal(infoStampTypes.cameraModel, main.infoStampDataTop4);
                Assert.Equal(infoStampTypes.pictureAuthor, main.infoStampDataBottom1);
                Assert.True(main.infoStampRightJustifyTop);
            }

            frmMain again = null;
            // A new window built with no dialog answers must show no message and read back the
            // values that Ok stored.
            Assert.Empty(Ui.Answering(() => again = new frmMain()));
            using (again)
            {
                Assert.Equal(new object[] { 800, 600, 800m / 600m, other, 5, true, infoStampTypes.cameraModel, infoStampTypes.pictureAuthor, true },
                    new object[] { again.frameWidth, again.frameHeight, again.frameRatio, again.outputFolder, again.outputQuality, again.infoStamp, again.infoStampDataTop4, again.infoStampDataBottom1, again.infoStampRightJustifyTop });
            }
        }

        [Theory]
        [InlineData("txtWidth", "wide", "The Frame Width field must be a numeric value in pixels")]
        [InlineData("txtHeight", "0", "The Frame Height field must be greater than 0 pixels")]
        [InlineData("txtOutputFolder", "missing", "Output folder does not exist")]
        public void OkRefusesABadValueAndKeepsTheDialogOpen(string box, string value, string message)
        {
            using (frmMain main = Ui.Shown(folder))
            {
                object[] before = Settings(main);
                var texts = Ui.Answering(() => Ui.Click(main, "optionsToolStripMenuItem"), f =>
                {
                    // Only the box under test gets the bad value and the other edits are valid, so
                    // the checks after Cancel show that none of them was applied either.
                    Ui.Field<TextBox>(f, box).Text = box == "txtOutputFolder" ? Path.Combine(folder, value) : value;
                    Ui.Field<TextBox>(f, "txtWidth").Text = box == "txtWidth" ? value : "640";
                    Ui.Field<TrackBar>(f, "trkQuality").Value = 5;
                    Ui.Field<CheckBox>(f, "chkInfoStamp").Checked = true;
                    Ui.Field<Button>(f, "btnOk").PerformClick();
                    // A refused Ok leaves the dialog open; Cancel then closes it, and Ui.Ok
                    // answers the single error message.
                    Assert.True(f.Visible);
                    Ui.Field<Button>(f, "btnCancel").PerformClick();
                }, Ui.Ok);

                Assert.Equal(message, Assert.Single(texts));
                Assert.Equal(before, Settings(main));
                // The registry still holds 480 even where 640 was typed, so nothing was stored.
                Assert.Equal(480, Stored("FrameWidth"));
            }
        }

        [Fact]
        public void CancelChangesNothing()
        {
            Form dialog = null;
            using (frmMain main = Ui.Shown(folder))
            {
                Ui.Answering(() => Ui.Click(main, "optionsToolStripMenuItem"), f =>
                {
                    dialog = f;
                    Ui.Field<TextBox>(f, "txtWidth").Text = "999";
                    Ui.Field<CheckBox>(f, "chkInfoStamp").Checked = true;
                    Ui.Field<Button>(f, "btnCancel").PerformClick();
                });

                // Cancel disposes the dialog, and neither the window nor the registry sees the
                // typed 999 or the checked stamp box.
                Assert.True(dialog.IsDisposed);
                Assert.Equal(480, main.frameWidth);
                Assert.False(main.infoStamp);
                Assert.Equal(480, Stored("FrameWidth"));
            }
        }

        /// <summary>
        /// Returns eighteen values in a fixed order; Assert.Equal compares two snapshots element by
        /// element.
        /// </summary>
        static object[] Settings(frmMain m)
        {
            return new object[] { m.frameWidth, m.frameHeight, m.frameRatio, m.outputFolder, m.outputQuality, m.infoStamp,
                m.infoStampDataTop1, m.infoStampDataTop2, m.infoStampDataTop3, m.infoStampDataTop4, m.infoStampDataTop5,
                m.infoStampDataBottom1, m.infoStampDataBottom2, m.infoStampDataBottom3, m.infoStampDataBottom4, m.infoStampDataBottom5,
                m.infoStampRightJustifyTop, m.infoStampRightJustifyBottom };
        }

        /// <summary>
        /// Sets every value from the arguments, with frameRatio at 2 to match a height of half the
        /// width, e.g. width 800 gives height 400 and quality 800 % 8 + 3 = 3, while width 300
        /// gives 150 and 4 + 3 = 7.
        /// </summary>
        static void Change(frmMain m, int width, string slot, bool flag)
        {
            m.frameWidth = width;
            m.frameHeight = width / 2;
            m.frameRatio = 2;
            m.outputFolder = Path.Combine(Path.GetTempPath(), slot);
            m.outputQuality = width % 8 + 3;
            m.infoStamp = flag;
            m.infoStampDataTop1 = m.infoStampDataTop2 = m.infoStampDataTop3 = m.infoStampDataTop4 = m.infoStampDataTop5 = slot;
            m.infoStampDataBottom1 = m.infoStampDataBottom2 = m.infoStampDataBottom3 = m.infoStampDataBottom4 = m.infoStampDataBottom5 = slot;
            m.infoStampRightJustifyTop = m.infoStampRightJustifyBottom = flag;
        }

        [Fact]
        public void SavedOptionsLoadBack()
        {
            // Pointing APPDATA at the test folder puts options files under its "FrameSize Options"
            // folder, where the save is then looked for.
            Environment.SetEnvironmentVariable("APPDATA", folder);
            using (frmMain main = Ui.Shown(folder))
            {
                Change(main, 800, infoStampTypes.cameraMake, true);
                object[] saved = Settings(main);

                // Ui.Choose gives only a file name, and the save places it in that folder.
                Ui.Answering(() => Ui.Click(main, "saveOptionsToolStripMenuItem"), Ui.Choose("mine.xml"));
                Assert.True(File.Exists(Path.Combine(folder, "FrameSize Options", "mine.xml")));
                Change(main, 300, infoStampTypes.fileName, false);
                // Loading after Change must bring back every value that was saved.
                Ui.Answering(() => Ui.Click(main, "loadOptionsToolStripMenuItem"), Ui.Choose("mine.xml"));

                Assert.Equal(saved, Settings(main));
                // The stored width follows the loaded options, not the 300 that Change set
                // directly on the field.
                Assert.Equal(800, Stored("FrameWidth"));
                // Results lines are added at the top, so the later load comes first, and the
                // options name is shown without its extension.
                Assert.Equal("Options Loaded: mine\r\nOptions Saved: mine\r\n", Ui.Field<TextBox>(main, "txtResults").Text);
            }
        }

        [Theory]
        [InlineData("not xml at all")]
        [InlineData("<notes><note>hello</note></notes>")]
        public void LoadingAFileThatIsNotAnOptionsFileChangesNothing(string content)
        {
            string path = Path.Combine(folder, "other.xml");
            File.WriteAllText(path, content);
            using (frmMain main = Ui.Shown(folder))
            {
                object[] before = Settings(main);

                // Both contents, text that is not XML and XML of another shape, must raise one
                // error message that names the path before a blank line and must leave the
                // settings as they were.
                var texts = Ui.Answering(() => Ui.Click(main, "loadOptionsToolStripMenuItem"), Ui.Choose(path), Ui.Ok);

                Assert.StartsWith("Error reading XML options file " + path + "\n\n", Assert.Single(texts));
                Assert.Equal(before, Settings(main));
            }
        }
    }
}
