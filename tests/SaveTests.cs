/*
 * Checks the cropped file that the Save button writes: its size, which part of the photo it holds,
 * the results line, the failure message when writing fails, and the info-stamp text and bars. Each
 * test paints a photo with known coloured bands, opens it, saves it and reads the "_fs" output
 * back, judging the crop by where the bands land. The stamp tests turn stamping on through
 * Ui.Shown, then either call the private line builder by reflection or look for dark bars in the
 * saved picture.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace FrameSize.Tests
{
    public class SaveTests : FolderTests
    {
        static void Save(frmMain main)
        {
            Ui.Field<Button>(main, "btnSave").PerformClick();
        }

        [Fact]
        public void SaveWritesTheFrameSizedCropOfTheSelection()
        {
            // Top 100 rows blue on the left and green on the right, the rest red.
            string photo = Photos.Jpeg(folder, "photo1.jpg", 1600, 1200, g =>
            {
                g.Clear(Color.Red);
                g.FillRectangle(Brushes.Blue, 0, 0, 800, 100);
                g.FillRectangle(Brushes.Lime, 800, 0, 800, 100);
            });
            using (frmMain main = Ui.Shown(folder))
            {
                Ui.Open(main, photo);
                Save(main);

                using (var output = new Bitmap(Path.Combine(folder, "photo1_fs.jpg")))
                {
                    // The output takes the frame size, 480 by 234; rows 2 to 99 of the 780 copied
                    // rows are blue, which gives 98 × 234 / 780 ≈ 29 output rows, and the range
                    // below allows a few rows of blur.
                    Assert.Equal(new Size(480, 234), output.Size);
                    Assert.True(Photos.IsBlue(output.GetPixel(10, 5)));
                    Assert.True(Photos.IsGreen(output.GetPixel(470, 5)));
                    Assert.True(Photos.IsRed(output.GetPixel(240, 200)));
                    // The 4:3 photo crops from its top edge: 1600 x 780 source rows from row 2.
                    Assert.InRange(Photos.BlueRows(output), 26, 32);
                }
                // The results box gets a line for the save that names the output file, its size
                // and the quality.
                Assert.StartsWith("Output Image photo1_fs.jpg Dimensions 480x234 Quality: 8 (Max)\r\n", Ui.Field<TextBox>(main, "txtResults").Text);
            }
        }

        [Fact]
        public void LowQualityShowsNoQualityFigure()
        {
            string photo = Photos.Jpeg(folder, "low.jpg", 800, 600, g => g.Clear(Color.Red));
            // With 2 passed to Ui.Shown, the quality part of the results line is left empty.
            using (frmMain main = Ui.Shown(folder, 2))
            {
                Ui.Open(main, photo);
                Save(main);

                Assert.True(File.Exists(Path.Combine(folder, "low_fs.jpg")));
                Assert.StartsWith("Output Image low_fs.jpg Dimensions 480x234 Quality: \r\n", Ui.Field<TextBox>(main, "txtResults").Text);
            }
        }

        [Fact]
        public void AWidePhotoSavesTheSelectedRows()
        {
            // 3000 x 1000, top 300 rows blue: the picture is centred vertically in the box.
            string photo = Photos.Jpeg(folder, "wide.jpg", 3000, 1000, g =>
            {
                g.Clear(Color.Red);
                g.FillRectangle(Brushes.Blue, 0, 0, 3000, 300);
            });
            using (frmMain main = Ui.Shown(folder))
            {
                Ui.Open(main, photo);
                // The number of source rows the selection covers: its share of the scaled picture
                // height times the 1000 real rows.
                decimal selectedRows = (decimal)Ui.Field<int>(main, "selectionHeight") / Ui.Field<int>(main, "scaledPicHeight") * 1000;
                Save(main);

                using (var output = new Bitmap(Path.Combine(folder, "wide_fs.jpg")))
                {
                    Assert.True(Photos.IsBlue(output.GetPixel(240, 0)));
                    // The blue share of the 234 output rows must match 300 over the covered rows
                    // within 0.05, e.g. 500 covered rows expect 0.6, about 140 blue rows; with the
                    // blue top pixel, this shows the crop starts at the photo's top.
                    Assert.InRange(Photos.BlueRows(output) / 234m, 300 / selectedRows - 0.05m, 300 / selectedRows + 0.05m);
                }
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AFolderThatCannotBeWrittenOrAnIndexedColourPhotoShowsTheFailure(bool indexed)
        {
            // indexed picks an 800 by 600 GIF in the writable test folder, otherwise a JPEG whose
            // output folder would lie under the photo file; both must end in the same message, no
            // file and an empty results box.
            string photo = Path.Combine(folder, indexed ? "photo2.gif" : "photo2.jpg");
            if (indexed) { using (var bitmap = new Bitmap(800, 600)) { bitmap.Save(photo, System.Drawing.Imaging.ImageFormat.Gif); } }
            else { Photos.Jpeg(folder, "photo2.jpg", 800, 600, g => g.Clear(Color.Red)); }
            // A folder under a file can be neither made nor written.
            string output = indexed ? folder : Path.Combine(photo, "missing");
            using (frmMain main = Ui.Shown(output))
            {
                Ui.Open(main, photo);

                // Ui.Ok dismisses the one message that the failed save raises.
                var texts = Ui.Answering(() => Save(main), Ui.Ok);

                Assert.Equal("Failed to write to file " + Path.Combine(output, "photo2_fs.jpg"), Assert.Single(texts));
                Assert.False(File.Exists(Path.Combine(output, "photo2_fs.jpg")));
                Assert.Equal("", Ui.Field<TextBox>(main, "txtResults").Text);
            }
        }

        [Fact]
        public void StampLinesFollowTheSlotRules()
        {
            using (frmMain main = Ui.Shown(folder, stamp: true))
            {
                // GetOutputString takes the file name from the private inFileName set here, not
                // from its file name argument: the output below shows photo.jpg and never
                // unused.jpg.
                main.GetType().GetField("inFileName", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(main, Path.Combine(folder, "photo.jpg"));
                // Passes the five slot types, then the date, a file name, the title, the subject,
                // an empty value, the camera make and the model "Cam1".
                Func<string[], DateTime, string, string, string, string> line = (slots, taken, title, subject, make) =>
                    (string)main.GetType().GetMethod("GetOutputString", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(main, new object[] { slots[0], slots[1], slots[2], slots[3], slots[4], taken, "unused.jpg", title, subject, "", make, "Cam1" });
                DateTime date = new DateTime(2010, 7, 14, 9, 30, 5);
                DateTime none = new DateTime(1900, 1, 1);

                // Filled parts are joined with " - ", and the pictureAuthor slot adds nothing.
                Assert.Equal(date.ToShortDateString() + " - " + date.ToShortTimeString() + " - photo.jpg - Acme",
                    line(new[] { infoStampTypes.dateTaken, infoStampTypes.timeTaken, infoStampTypes.fileName, infoStampTypes.cameraMake, infoStampTypes.pictureAuthor }, date, "", "", "Acme"));
                // A date of 1 January 1900 counts as no date, so the date and time slots drop out
                // along with the empty title and the blank slot.
                Assert.Equal("photo.jpg",
                    line(new[] { infoStampTypes.dateTaken, infoStampTypes.pictureTitle, infoStampTypes.fileName, infoStampTypes.timeTaken, infoStampTypes.blank }, none, "", "", ""));
                // The empty subject and make are skipped without leaving a doubled separator.
                Assert.Equal("Title - Cam1",
                    line(new[] { infoStampTypes.blank, infoStampTypes.pictureTitle, infoStampTypes.pictureSubject, infoStampTypes.cameraModel, infoStampTypes.cameraMake }, date, "Title", "", ""));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void StampBarsAreDrawnOnlyForLinesWithText(bool exif)
        {
            // With exif the photo carries a make, a title and an Exif-format date; without it
            // there is no date or title for the stamp.
            string photo = exif
                ? Photos.Jpeg(folder, "stamp.jpg", 800, 600, g => g.Clear(Color.White), "Acme", "A Long Picture Title", "2010:07:14 09:30:05")
                : Photos.Jpeg(folder, "stamp.jpg", 800, 600, g => g.Clear(Color.White));
            using (frmMain main = Ui.Shown(folder, stamp: true))
            {
                // Date and time go on top and title and subject at the bottom, with the third slot
                // of each left blank.
                main.infoStampDataTop1 = infoStampTypes.dateTaken;
                main.infoStampDataTop2 = infoStampTypes.timeTaken;
                main.infoStampDataTop3 = infoStampTypes.blank;
                main.infoStampDataBottom1 = infoStampTypes.pictureTitle;
                main.infoStampDataBottom2 = infoStampTypes.pictureSubject;
                main.infoStampDataBottom3 = infoStampTypes.blank;
                Ui.Open(main, photo);
                Save(main);

                using (var output = new Bitmap(Path.Combine(folder, "stamp_fs.jpg")))
                {
                    // The top line is left-justified and the bottom one right-justified.
                    Assert.Equal(exif, output.GetPixel(2, 2).GetBrightness() < 0.7);
                    Assert.Equal(exif, output.GetPixel(477, 231).GetBrightness() < 0.7);
                    // The centre of the white photo stays bright, so the stamps do not reach the
                    // middle.
                    Assert.True(output.GetPixel(240, 117).GetBrightness() > 0.9);
                }
            }
        }
    }
}
