/*
 * Drives the main window the way a user would, through its menu items, buttons and picture-box
 * mouse events, and checks what it shows: the title, the picture, the paired button and menu
 * states and the selection rectangle. Each test starts a window on the test folder through
 * Ui.Shown and reads private controls and fields through Ui.Field. Dialogs and message boxes
 * raised by a click are answered by the handlers passed to Ui.Answering, whose returned texts are
 * the messages shown. The sequential tests depend on the order of their clicks, since each step
 * moves the position within the chosen files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace FrameSize.Tests
{
    public class MainWindowTests : FolderTests
    {
        /// <summary>
        /// The image in the private picture box, which is null once the photo is closed or could
        /// not be opened.
        /// </summary>
        static Image Picture(frmMain main)
        {
            return Ui.Field<PictureBox>(main, "pbPhoto").Image;
        }

        /// <summary>
        /// Checks that each button and its menu item share text and enabled state, then renders the
        /// five buttons in a fixed order as one string, e.g. an enabled Save and a disabled Skip
        /// give "+&amp;Save -S&amp;kip"; the ampersands are the mnemonic markers kept in the text.
        /// </summary>
        static string Buttons(frmMain main)
        {
            string states = "";
            foreach (string name in new[] { "btnSave", "btnSkip", "btnBack", "btnClose", "btnRotate" })
            {
                Button button = Ui.Field<Button>(main, name);
                // The menu item name comes from the button name: "btnSkip" drops its first three
                // letters and is lower-cased to "skipToolStripMenuItem".
                ToolStripItem item = Ui.Field<ToolStripItem>(main, name.Substring(3).ToLower() + "ToolStripMenuItem");
                Assert.Equal(button.Text, item.Text);
                Assert.Equal(button.Enabled, item.Enabled);
                states += (button.Enabled ? "+" : "-") + button.Text + " ";
            }
            return states.Trim();
        }

        [Fact]
        public void OpenShowsThePhotoAndRemembersItsFolder()
        {
            string photo = Photos.Jpeg(folder, "one.jpg", 800, 600, g => g.Clear(Color.Red));
            using (frmMain main = Ui.Shown(folder))
            {
                Ui.Open(main, photo);

                Assert.Equal(new Size(800, 600), Picture(main).Size);
                Assert.Equal("FrameSize - one.jpg", main.Text);
                Assert.Equal("+&Save -S&kip -&Back +&Close +&Rotate", Buttons(main));
                // Opening stores the photo's folder under LastOpenedFolder in the application's
                // registry key.
                Assert.Equal(folder, Registry.CurrentUser.OpenSubKey(Ui.Key).GetValue("LastOpenedFolder"));
            }
        }

        [Fact]
        public void OpeningAFileThatIsNotAnImageShowsTheFailure()
        {
            string path = Path.Combine(folder, "broken.jpg");
            File.WriteAllText(path, "not a picture");
            using (frmMain main = Ui.Shown(folder))
            {
                // Ui.Choose answers the open dialog with the path, and Ui.Ok dismisses the single
                // error message that follows.
                var texts = Ui.Answering(() => Ui.Click(main, "openToolStripMenuItem"), Ui.Choose(path), Ui.Ok);

                Assert.Equal("Failed to open file " + path, Assert.Single(texts));
                Assert.Null(Picture(main));
                Assert.Equal("FrameSize", main.Text);
            }
        }

        [Fact]
        public void OpenSequentiallyWorksThroughTheFilesInTurn()
        {
            Photos.Jpeg(folder, "a.jpg", 800, 600, g => g.Clear(Color.Red));
            Photos.Jpeg(folder, "b.jpg", 600, 800, g => g.Clear(Color.Blue));
            Photos.Jpeg(folder, "c.jpg", 900, 600, g => g.Clear(Color.Lime));
            using (frmMain main = Ui.Shown(folder))
            {
                // Three quoted names separated by spaces select all three files in one answer.
                Ui.Answering(() => Ui.Click(main, "openSequentiallyToolStripMenuItem"), Ui.Choose("\"" + Path.Combine(folder, "a.jpg") + "\" \"" + Path.Combine(folder, "b.jpg") + "\" \"" + Path.Combine(folder, "c.jpg") + "\""));
                Assert.Equal("FrameSize - a.jpg - Image 1 of 3", main.Text);
                // In sequential mode the buttons take new captions, Close becomes Cancel, and Back
                // is off on the first image.
                Assert.Equal("+&Save and Next +S&kip and Next -&Back +&Cancel +&Rotate", Buttons(main));

                // Save writes the "_fs" copy into the output folder and moves on to the next
                // image.
                Ui.Click(main, "saveToolStripMenuItem");
                Assert.True(File.Exists(Path.Combine(folder, "a_fs.jpg")));
                Assert.Equal("FrameSize - b.jpg - Image 2 of 3", main.Text);
                Assert.Equal(new Size(600, 800), Picture(main).Size);
                Assert.Equal("+&Save and Next +S&kip and Next +&Back +&Cancel +&Rotate", Buttons(main));

                Ui.Click(main, "skipToolStripMenuItem");
                Assert.False(File.Exists(Path.Combine(folder, "b_fs.jpg")));
                Assert.Equal("FrameSize - c.jpg - Image 3 of 3", main.Text);

                Ui.Click(main, "backToolStripMenuItem");
                Assert.Equal("FrameSize - b.jpg - Image 2 of 3", main.Text);
                Ui.Click(main, "backToolStripMenuItem");
                Assert.Equal("FrameSize - a.jpg - Image 1 of 3", main.Text);
                // Back stops at the first image, where the Back button is disabled again.
                Assert.False(Ui.Field<Button>(main, "btnBack").Enabled);

                // Three skips from the first image pass b and c and run off the end, which ends
                // the sequence and clears the window with every button disabled, Close included.
                Ui.Click(main, "skipToolStripMenuItem");
                Ui.Click(main, "skipToolStripMenuItem");
                Ui.Click(main, "skipToolStripMenuItem");
                Assert.Null(Picture(main));
                Assert.Equal("FrameSize", main.Text);
                Assert.Equal("-&Save -S&kip -&Back -&Close -&Rotate", Buttons(main));
            }
        }

        [Fact]
        public void OpenSequentiallyShowsAFileThatIsNotAnImageAndGoesOn()
        {
            string broken = Path.Combine(folder, "broken.jpg");
            File.WriteAllText(broken, "not a picture");
            string a = Photos.Jpeg(folder, "a.jpg", 800, 600, g => g.Clear(Color.Red));
            string c = Photos.Jpeg(folder, "c.jpg", 900, 600, g => g.Clear(Color.Lime));
            using (frmMain main = Ui.Shown(folder))
            {
                // With the unreadable file first, its error is the only message, and the window is
                // left with no picture and the plain title.
                var texts = Ui.Answering(() => Ui.Click(main, "openSequentiallyToolStripMenuItem"), Ui.Choose("\"" + broken + "\" \"" + a + "\""), Ui.Ok);
                Assert.Equal("Failed to open file " + broken, Assert.Single(texts));
                Assert.Null(Picture(main));
                Assert.Equal("FrameSize", main.Text);

                // In the order a, broken, c, a failed step still moves the position onto the
                // broken file, which the following Skip and Back show by landing on c and on a.
                Ui.Answering(() => Ui.Click(main, "openSequentiallyToolStripMenuItem"), Ui.Choose("\"" + a + "\" \"" + broken + "\" \"" + c + "\""));
                // Save, Back and Skip that reach the file show it and keep the picture on screen.
                Action<string, string> fails = (step, shown) =>
                {
                    Assert.Equal("Failed to open file " + broken, Assert.Single(Ui.Answering(() => Ui.Click(main, step), Ui.Ok)));
                    Assert.Equal("FrameSize - " + shown, main.Text);
                };
                fails("saveToolStripMenuItem", "a.jpg - Image 1 of 3");
                Assert.True(File.Exists(Path.Combine(folder, "a_fs.jpg")));
                Ui.Click(main, "skipToolStripMenuItem");
                Assert.Equal("FrameSize - c.jpg - Image 3 of 3", main.Text);
                fails("backToolStripMenuItem", "c.jpg - Image 3 of 3");
                Ui.Click(main, "backToolStripMenuItem");
                Assert.Equal("FrameSize - a.jpg - Image 1 of 3", main.Text);
                fails("skipToolStripMenuItem", "a.jpg - Image 1 of 3");
                Assert.Equal(new Size(800, 600), Picture(main).Size);
            }
        }

        /// <summary>
        /// Calls the protected Control.OnMouseMove, OnMouseDown or OnMouseUp of the picture box
        /// through reflection, so its mouse handlers run with a single-click event at (x, y) and
        /// the given button, without a real pointer.
        /// </summary>
        static void Mouse(frmMain main, string action, MouseButtons button, int x, int y)
        {
            typeof(Control).GetMethod("OnMouse" + action, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(Ui.Field<PictureBox>(main, "pbPhoto"), new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>Points at (x, y), presses the left button and drags to (toX, toY).</summary>
        static void Drag(frmMain main, int x, int y, int toX, int toY)
        {
            // The application goes idle, as it does between the user's moves.
            typeof(Application).GetMethod("RaiseIdle", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { EventArgs.Empty });
            // The move with no button puts the pointer at the start point before the press, as a
            // real pointer would.
            Mouse(main, "Move", MouseButtons.None, x, y);
            Mouse(main, "Down", MouseButtons.Left, x, y);
            Mouse(main, "Move", MouseButtons.Left, toX, toY);
            Mouse(main, "Up", MouseButtons.Left, toX, toY);
        }

        /// <summary>
        /// The selection rectangle from the form's private fields, in the same coordinates the
        /// mouse events use.
        /// </summary>
        static Rectangle Selection(frmMain main)
        {
            return new Rectangle(Ui.Field<int>(main, "selectionX"), Ui.Field<int>(main, "selectionY"), Ui.Field<int>(main, "selectionWidth"), Ui.Field<int>(main, "selectionHeight"));
        }

        [Fact]
        public void DraggingInsideTheSelectionMovesItWithinThePicture()
        {
            using (frmMain main = Ui.Shown(folder))
            {
                Ui.Open(main, Photos.Jpeg(folder, "move.jpg", 1600, 1200, g => g.Clear(Color.Red)));
                Rectangle start = Selection(main);
                int bottom = Ui.Field<int>(main, "maxSelectionY");

                // Dragging from the centre of the selection 100 pixels down moves it by exactly
                // 100 and keeps its size.
                Drag(main, start.X + start.Width / 2, start.Y + start.Height / 2, start.X + start.Width / 2, start.Y + start.Height / 2 + 100);
                Assert.Equal(new Rectangle(start.X, start.Y + 100, start.Width, start.Height), Selection(main));

                // The second drag starts inside the moved selection and ends far below the
                // picture, so the selection stops with its bottom at maxSelectionY.
                Drag(main, start.X + start.Width / 2, start.Y + 150, start.X + start.Width / 2, 2000);
                Assert.Equal(new Rectangle(start.X, bottom - start.Height, start.Width, start.Height), Selection(main));
            }
        }

        [Fact]
        public void DraggingAnEdgeResizesKeepingTheRatioAndTheMinimum()
        {
            using (frmMain main = Ui.Shown(folder))
            {
                Ui.Open(main, Photos.Jpeg(folder, "size.jpg", 1600, 1200, g => g.Clear(Color.Red)));
                Rectangle start = Selection(main);
                int middle = start.Y + start.Height / 2;

                // Dragging the left edge 100 pixels right narrows the selection by 100 and derives
                // the height from the frame ratio, e.g. a width of 540 with a ratio of 480/234
                // gives round(540 / 2.0513) = 263; the top stays where it was.
                Drag(main, start.X, middle, start.X + 100, middle);
                Assert.Equal(new Rectangle(start.X + 100, start.Y, start.Width - 100, (int)Math.Round((start.Width - 100) / main.frameRatio)), Selection(main));

                // Dragging the right edge past the left one asks for a width below the minimum, so
                // the width is held at minSelectionWidth while the left edge stays put.
                Drag(main, start.Right, middle, start.X, middle);
                // The smallest selection maps to frameWidth source pixels: 480 of 1600.
                int smallest = Ui.Field<int>(main, "minSelectionWidth");
                // Convert.ToInt32 rounds the decimal to the nearest integer with halves going to
                // even, e.g. a scaled width of 1005 gives 301.5, which becomes 302.
                Assert.Equal(Convert.ToInt32(480m / 1600 * Ui.Field<int>(main, "scaledPicWidth")), smallest);
                Assert.Equal(new Rectangle(start.X + 100, start.Y, smallest, (int)Math.Round(smallest / main.frameRatio)), Selection(main));
            }
        }

        [Fact]
        public void RotateTurnsThePhotoAndRebuildsTheSelection()
        {
            using (frmMain main = Ui.Shown(folder))
            {
                Ui.Open(main, Photos.Jpeg(folder, "turn.jpg", 1600, 1200, g => g.Clear(Color.Red)));
                int width = Selection(main).Width;

                Ui.Click(main, "rotateToolStripMenuItem");

                Assert.Equal(new Size(1200, 1600), Picture(main).Size);
                // Rotating turns the 4:3 picture to 3:4; the new selection takes the whole scaled
                // width, and the next assert ties that width to the old one by 0.75 × 0.75 =
                // 0.5625, e.g. 640 before gives 360.
                Assert.Equal(Ui.Field<int>(main, "scaledPicWidth"), Selection(main).Width);
                Assert.Equal(Convert.ToInt32(width * 0.75m * 0.75m), Selection(main).Width);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CloseClearsThePhoto(bool fromMenu)
        {
            using (frmMain main = Ui.Shown(folder))
            {
                Ui.Open(main, Photos.Jpeg(folder, "shut.jpg", 800, 600, g => g.Clear(Color.Red)));

                // The menu item and the button must both end in the same cleared state, with every
                // button disabled.
                if (fromMenu) { Ui.Click(main, "closeToolStripMenuItem"); }
                else { Ui.Field<Button>(main, "btnClose").PerformClick(); }

                Assert.Null(Picture(main));
                Assert.Equal("FrameSize", main.Text);
                Assert.Equal("-&Save -S&kip -&Back -&Close -&Rotate", Buttons(main));
            }
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            using (frmMain main = Ui.Shown(folder))
            {
                var texts = Ui.Answering(() => Ui.Click(main, "aboutToolStripMenuItem"), Ui.Ok);

                // The message must start with the version line followed by a blank line.
                Assert.StartsWith("FrameSize Version 2.0.1\n\n", Assert.Single(texts));
            }
        }

        [Fact]
        public void ExitClosesTheWindow()
        {
            // No using block here: the Exit click alone must dispose the form for the assert to
            // hold.
            frmMain main = Ui.Shown(folder);

            Ui.Click(main, "exitToolStripMenuItem");

            Assert.True(main.IsDisposed);
        }
    }
}
