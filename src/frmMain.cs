/*
 * Lets the user choose a crop of a photo at the exact aspect ratio of a target frame size, then
 * writes a resized JPEG, optionally with caption bars. Settings live in fields that are mirrored
 * to the current user's registry and to XML option files; GetRegistryValues fills them at
 * start-up, and frameRatio is derived from them. Opening an image runs InitialisePictureBox, which
 * fits a selection rectangle to the zoomed picture. The mouse handlers then move or resize the
 * selection while keeping the ratio, and the idle handler redraws it as a reversible frame drawn
 * on the screen. btnSave maps the selection back to source pixels, copies the image's property
 * items, draws the caption text, saves the file and, in sequential mode, steps to the next chosen
 * file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Text;
using System.Data;
using System.Xml;
using Microsoft.Win32;

namespace FrameSize
{
    /// <summary>
    /// All state is held in this form's fields and shared by every handler: the settings, the
    /// selection geometry in pbPhoto client pixels, and the sequential file list.
    /// </summary>
    public class frmMain : Form
    {
        /// <summary>
        /// The settings fields below are written by WriteOptionsToRegistry and
        /// saveOptionsToolStripMenuItem_Click, and read by GetRegistryValues and
        /// loadOptionsToolStripMenuItem_Click. The public properties pass values straight through
        /// with no checks, so setting a dimension never updates frameRatio.
        /// </summary>
        int p_frameWidth;
        int p_frameHeight;
        /// <summary>
        /// frameRatio is frameWidth divided by frameHeight as a decimal, for example 480/234 ≈
        /// 2.0513 for the defaults. Every resize of the selection rounds its width or height
        /// through this value, so it must be recomputed whenever either dimension changes.
        /// GetRegistryValues and the load handler do that recomputation.
        /// </summary>
        decimal p_frameRatio;
        string p_outputFolder;
        /// <summary>
        /// outputQuality is a step from 0 to 10. btnSave multiplies it by ten to get the JPEG
        /// encoder quality (a result of 0 becomes 1) and reports it in the log as outputQuality
        /// minus 2.
        /// </summary>
        int p_outputQuality;
        bool p_infoStamp;
        /// <summary>
        /// Each of the five top slots and five bottom slots holds one infoStampTypes value or an
        /// empty string. GetOutputString joins the slots in order 1 to 5 into one caption line.
        /// </summary>
        string p_infoStampDataTop1;
        string p_infoStampDataTop2;
        string p_infoStampDataTop3;
        string p_infoStampDataTop4;
        string p_infoStampDataTop5;
        string p_infoStampDataBottom1;
        string p_infoStampDataBottom2;
        string p_infoStampDataBottom3;
        string p_infoStampDataBottom4;
        string p_infoStampDataBottom5;
        /// <summary>
        /// When true, that bar's text is aligned to the right edge of the output picture. When
        /// false, the text starts at the left edge after two padding spaces.
        /// </summary>
        bool p_infoStampRightJustifyTop;
        bool p_infoStampRightJustifyBottom;

        public int frameWidth
        {
            get { return p_frameWidth; }
            set { p_frameWidth = value; }
        }
        public int frameHeight
        {
            get { return p_frameHeight; }
            set { p_frameHeight = value; }
        }
        public decimal frameRatio
        {
            get { return p_frameRatio; }
            set { p_frameRatio = value; }
        }
        public string outputFolder
        {
            get { return p_outputFolder; }
            set { p_outputFolder = value; }
        }
        public int outputQuality
        {
            get { return p_outputQuality; }
            set { p_outputQuality = value; }
        }
        public bool infoStamp
        {
            get { return p_infoStamp; }
            set { p_infoStamp = value; }
        }
        public string infoStampDataTop1
        {
            get { return p_infoStampDataTop1; }
            set { p_infoStampDataTop1 = value; }
        }
        public string infoStampDataTop2
        {
            get { return p_infoStampDataTop2; }
            set { p_infoStampDataTop2 = value; }
        }
        public string infoStampDataTop3
        {
            get { return p_infoStampDataTop3; }
            set { p_infoStampDataTop3 = value; }
        }
        public string infoStampDataTop4
        {
            get { return p_infoStampDataTop4; }
            set { p_infoStampDataTop4 = value; }
        }
        public string infoStampDataTop5
        {
            get { return p_infoStampDataTop5; }
            set { p_infoStampDataTop5 = value; }
        }
        public string infoStampDataBottom1
        {
            get { return p_infoStampDataBottom1; }
            set { p_infoStampDataBottom1 = value; }
        }
        public string infoStampDataBottom2
        {
            get { return p_infoStampDataBottom2; }
            set { p_infoStampDataBottom2 = value; }
        }
        public string infoStampDataBottom3
        {
            get { return p_infoStampDataBottom3; }
            set { p_infoStampDataBottom3 = value; }
        }
        public string infoStampDataBottom4
        {
            get { return p_infoStampDataBottom4; }
            set { p_infoStampDataBottom4 = value; }
        }
        public string infoStampDataBottom5
        {
            get { return p_infoStampDataBottom5; }
            set { p_infoStampDataBottom5 = value; }
        }
        public bool infoStampRightJustifyTop
        {
            get { return p_infoStampRightJustifyTop; }
            set { p_infoStampRightJustifyTop = value; }
        }
        public bool infoStampRightJustifyBottom
        {
            get { return p_infoStampRightJustifyBottom; }
            set { p_infoStampRightJustifyBottom = value; }
        }

        /// <summary>
        /// Saves every setting under the current user's Software key. CreateSubKey is called first
        /// only so the subkey exists; the key is then closed and reopened writable. Booleans pass
        /// through SetValue as their string form, which is why GetRegistryValues reads them back
        /// with Convert.ToBoolean. Any exception, for example from a null string value or a key
        /// that cannot be opened, is swallowed, so a failed save gives no message and the settings
        /// remain only in memory.
        /// </summary>
        public void WriteOptionsToRegistry()
        {
            RegistryKey regCU;
            RegistryKey regLSK;

            try
            {
                regCU = Registry.CurrentUser.OpenSubKey("Software", true);
                regLSK = regCU.CreateSubKey("Zenrorel\\FrameSize");
                regLSK.Close();
                regLSK = regCU.OpenSubKey("Zenrorel\\FrameSize", true);
                regLSK.SetValue("FrameWidth", frameWidth);
                regLSK.SetValue("FrameHeight", frameHeight);
                regLSK.SetValue("OutputFolder", outputFolder);
                regLSK.SetValue("OutputQuality", outputQuality);
                regLSK.SetValue("InfoStamp", infoStamp);
                regLSK.SetValue("InfoStampDataTop1", infoStampDataTop1);
                regLSK.SetValue("InfoStampDataTop2", infoStampDataTop2);
                regLSK.SetValue("InfoStampDataTop3", infoStampDataTop3);
                regLSK.SetValue("InfoStampDataTop4", infoStampDataTop4);
                regLSK.SetValue("InfoStampDataTop5", infoStampDataTop5);
                regLSK.SetValue("InfoStampDataBottom1", infoStampDataBottom1);
                regLSK.SetValue("InfoStampDataBottom2", infoStampDataBottom2);
                regLSK.SetValue("InfoStampDataBottom3", infoStampDataBottom3);
                regLSK.SetValue("InfoStampDataBottom4", infoStampDataBottom4);
                regLSK.SetValue("InfoStampDataBottom5", infoStampDataBottom5);
                regLSK.SetValue("InfoStampRightJustifyTop", infoStampRightJustifyTop);
                regLSK.SetValue("InfoStampRightJustifyBottom", infoStampRightJustifyBottom);
                regLSK.Close();
                regCU.Close();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Stores only lastOpenedFolder, in the same subkey. The create step has its own try block,
        /// so if it fails the write is still attempted. Failures in either step are silent.
        /// </summary>
        private void WriteLastOpenedFolderToRegistry()
        {
            RegistryKey regCU;
            RegistryKey regLSK;

            regCU = Registry.CurrentUser.OpenSubKey("Software", true);
            try
            {
                regLSK = regCU.CreateSubKey("Zenrorel\\FrameSize");
                regLSK.Close();
            }
            catch
            {

            }
            try
            {
                regLSK = regCU.OpenSubKey("Zenrorel\\FrameSize", true);
                regLSK.SetValue("LastOpenedFolder", lastOpenedFolder);
                regLSK.Close();
                regCU.Close();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Seeds the initial directory of both open dialogs. It starts empty, and GetRegistryValues
        /// replaces it with the stored folder or the user's Personal folder.
        /// </summary>
        private String lastOpenedFolder = "";
        /// <summary>
        /// Loads the settings at start-up, falling back one field at a time. Each read has its own
        /// try block, so one bad value does not stop the others. If the subkey is missing, regLSK
        /// is null and every GetValue throws, so each catch supplies its default. The outer catch
        /// runs when regCU itself is null. After the reads, zero or empty values are given
        /// defaults, and frameRatio is derived last, once frameHeight can no longer be zero.
        /// </summary>
        private void GetRegistryValues()
        {
            RegistryKey regCU;
            RegistryKey regLSK;

            regCU = Registry.CurrentUser.OpenSubKey("Software", false);
            try
            {
                regLSK = regCU.OpenSubKey("Zenrorel\\FrameSize");
                try
                {
                    // A missing value comes back as null, and Convert.ToInt32(null) gives 0. The
                    // checks after the try blocks treat 0 as "not set".
                    frameWidth = Convert.ToInt32(regLSK.GetValue("FrameWidth"));
                }
                catch
                {
                }
                try
                {
                    frameHeight = Convert.ToInt32(regLSK.GetValue("FrameHeight"));
                }
                catch
                {
                }
                try
                {
                    outputFolder = Convert.ToString(regLSK.GetValue("OutputFolder"));
                }
                catch
                {
                }
                try
                {
                    outputQuality = Convert.ToInt32(regLSK.GetValue("OutputQuality"));
                }
                catch
                {
                }
                try
                {
                    // Convert.ToBoolean of a missing (null) value gives false. A stored string
                    // other than "True" or "False" throws, and the catch also gives false.
                    infoStamp = Convert.ToBoolean(regLSK.GetValue("InfoStamp"));
                }
                catch
                {
                    infoStamp = false;
                }
                try
                {
                    // The "X" default marks a value that is absent from the key; an absent value
                    // and a failed read both fall back to the slot's default type. An empty string
                    // stored by an earlier save is kept as it is, leaving the slot blank.
                    infoStampDataTop1 = Convert.ToString(regLSK.GetValue("InfoStampDataTop1", "X"));
                    if (infoStampDataTop1 == "X") { infoStampDataTop1 = infoStampTypes.dateTaken; }
                }
                catch
                {
                    infoStampDataTop1 = infoStampTypes.dateTaken;
                }
                try
                {
                    infoStampDataTop2 = Convert.ToString(regLSK.GetValue("InfoStampDataTop2", "X"));
                    if (infoStampDataTop2 == "X") { infoStampDataTop2 = infoStampTypes.timeTaken; }
                }
                catch
                {
                    infoStampDataTop2 = infoStampTypes.timeTaken;
                }
                try
                {
                    infoStampDataTop3 = Convert.ToString(regLSK.GetValue("InfoStampDataTop3", "X"));
                    if (infoStampDataTop3 == "X") { infoStampDataTop3 = infoStampTypes.pictureTitle; }
                }
                catch
                {
                    infoStampDataTop3 = infoStampTypes.pictureTitle;
                }
                try
                {
                    infoStampDataTop4 = Convert.ToString(regLSK.GetValue("InfoStampDataTop4", "X"));
                    if (infoStampDataTop4 == "X") { infoStampDataTop4 = infoStampTypes.blank; }
                }
                catch
                {
                    infoStampDataTop4 = infoStampTypes.blank;
                }
                try
                {
                    infoStampDataTop5 = Convert.ToString(regLSK.GetValue("InfoStampDataTop5", "X"));
                    if (infoStampDataTop5 == "X") { infoStampDataTop5 = infoStampTypes.blank; }
                }
                catch
                {
                    infoStampDataTop5 = infoStampTypes.blank;
                }
                try
                {
                    infoStampDataBottom1 = Convert.ToString(regLSK.GetValue("InfoStampDataBottom1", "X"));
                    if (infoStampDataBottom1 == "X") { infoStampDataBottom1 = infoStampTypes.cameraMake; }
                }
                catch
                {
                    infoStampDataBottom1 = infoStampTypes.cameraMake;
                }
                try
                {
                    infoStampDataBottom2 = Convert.ToString(regLSK.GetValue("InfoStampDataBottom2", "X"));
                    if (infoStampDataBottom2 == "X") { infoStampDataBottom2 = infoStampTypes.cameraModel; }
                }
                catch
                {
                    infoStampDataBottom2 = infoStampTypes.cameraModel;
                }
                try
                {
                    infoStampDataBottom3 = Convert.ToString(regLSK.GetValue("InfoStampDataBottom3", "X"));
                    if (infoStampDataBottom3 == "X") { infoStampDataBottom3 = infoStampTypes.fileName; }
                }
                catch
                {
                    infoStampDataBottom3 = infoStampTypes.fileName;
                }
                try
                {
                    infoStampDataBottom4 = Convert.ToString(regLSK.GetValue("InfoStampDataBottom4", "X"));
                    if (infoStampDataBottom4 == "X") { infoStampDataBottom4 = infoStampTypes.blank; }
                }
                catch
                {
                    infoStampDataBottom4 = infoStampTypes.blank;
                }
                try
                {
                    infoStampDataBottom5 = Convert.ToString(regLSK.GetValue("InfoStampDataBottom5", "X"));
                    if (infoStampDataBottom5 == "X") { infoStampDataBottom5 = infoStampTypes.blank; }
                }
                catch
                {
                    infoStampDataBottom5 = infoStampTypes.blank;
                }
                try
                {
                    // Because the default is "X", an absent value makes Convert.ToBoolean throw,
                    // so the catch supplies the default: false for the top bar here, true for the
                    // bottom bar below.
                    infoStampRightJustifyTop = Convert.ToBoolean(regLSK.GetValue("InfoStampRightJustifyTop", "X"));
                }
                catch
                {
                    infoStampRightJustifyTop = false;
                }
                try
                {
                    infoStampRightJustifyBottom = Convert.ToBoolean(regLSK.GetValue("InfoStampRightJustifyBottom", "X"));
                }
                catch
                {
                    infoStampRightJustifyBottom = true;
                }
                try
                {
                    // Same sentinel rule: an absent or unreadable value falls back to the user's
                    // Personal folder.
                    lastOpenedFolder = Convert.ToString(regLSK.GetValue("LastOpenedFolder", "X"));
                    if (lastOpenedFolder == "X") { lastOpenedFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
                }
                catch
                {
                    lastOpenedFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
            }
            catch
            {
                // Reached when regCU is null, because the first call made on it throws. Only the
                // slots whose defaults are not blank are set here; Top4, Top5, Bottom4, Bottom5
                // and lastOpenedFolder keep their current values.
                infoStampRightJustifyTop = false;
                infoStampRightJustifyBottom = true;
                infoStampDataTop1 = infoStampTypes.dateTaken;
                infoStampDataTop2 = infoStampTypes.timeTaken;
                infoStampDataTop3 = infoStampTypes.pictureTitle;
                infoStampDataBottom1 = infoStampTypes.cameraMake;
                infoStampDataBottom2 = infoStampTypes.cameraModel;
                infoStampDataBottom3 = infoStampTypes.fileName;
            }
            // Zero means no value was stored. Example: on a first run both frameHeight and
            // frameWidth are 0, so they become 234 and 480.
            if (frameHeight == 0) { frameHeight = 234; }
            // A missing folder value arrives as an empty string from Convert.ToString, so both
            // null and empty select the default folder under Personal.
            if (outputFolder == null || outputFolder == "") { outputFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "My FrameSize Pictures"); }
            if (outputQuality == 0) { outputQuality = 10; }
            // A frameWidth of 0 also serves as the first-run signal. Only then is the
            // default-settings notice shown, so once any width has been saved the notice stops
            // appearing. The message is built after the defaults above are applied, so it shows
            // the values actually in use.
            if (frameWidth == 0)
            {
                frameWidth = 480;
                MessageBox.Show("FrameSize is currently using default settings that are as follows:\n\nFrame Width: " + frameWidth.ToString() + " pixels" + "\nFrame Height: " + frameHeight.ToString() + " pixels" + "\nOutput Folder: " + outputFolder + "\nOutput Quality: Maximum" + "\n\nThese settings can be changed to match the screen dimensions of your photo frame by selecting Options from the Tools menu." + "\n\nAny changes made to the settings will be saved, and this message will no longer appear.", "FrameSize");
                // The folder is created here only when it is still the default path under
                // Personal. A missing folder chosen by the user is left for btnSave, which creates
                // it when saving.
                if (!Directory.Exists(outputFolder) && outputFolder == Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "My FrameSize Pictures"))
                {
                    try
                    {
                        Directory.CreateDirectory(outputFolder);
                    }
                    catch
                    {

                    }
                }
            }
            // Runs after the defaults are applied, so frameHeight is nonzero here. Example: 480
            // and 234 give a ratio of about 2.0513.
            frameRatio = (decimal)frameWidth / frameHeight;
        }

        // Picture Information
        int selectionX;
        /// <summary>
        /// The selection rectangle, in pbPhoto client pixels. scaledPicWidth and scaledPicHeight
        /// give the picture's size as the Zoom-mode PictureBox shows it. scaledPicRatio and
        /// pictureBoxRatio are width divided by height, of the image and of the control.
        /// </summary>
        int selectionY;
        int selectionWidth;
        int scaledPicWidth;
        int scaledPicHeight;
        decimal scaledPicRatio;
        decimal pictureBoxRatio;
        int selectionHeight;
        /// <summary>
        /// inFileName is the current image's name or path: single-file mode stores only the name,
        /// sequential mode stores the full path. inFileNames is the list of files chosen for
        /// sequential mode.
        /// </summary>
        string inFileName;
        string[] inFileNames;
        // Sizing Information
        bool formIsMinimised;
        bool sizingNS;
        bool sizingWE;
        bool sizingNWSE;
        bool moving;
        bool sizingFromFarSide;
        /// <summary>
        /// The bounds the selection may not leave, which is the area the picture covers inside the
        /// control. minSelectionWidth is the on-screen width that maps to frameWidth source pixels,
        /// so a crop is never narrower than the output and is never scaled up.
        /// </summary>
        int minSelectionX;
        int minSelectionY;
        int maxSelectionX;
        int maxSelectionY;
        int minSelectionWidth;
        /// <summary>
        /// The last pointer position seen during a move drag. MouseDown seeds it, so the first
        /// MouseMove offset is measured from the press point.
        /// </summary>
        Point movingFrom;
        /// <summary>
        /// Stays false from InitialisePictureBox until the next Application_Idle call, so mouse
        /// moves that arrive while the layout is being recalculated do not act on a half-updated
        /// selection.
        /// </summary>
        bool processMouseMovements = false;
        /// <summary>
        /// The old* fields hold the rectangle last drawn on screen. MouseMove compares against them
        /// to skip redraws when nothing changed, and Application_Idle redraws exactly this
        /// rectangle.
        /// </summary>
        int oldX;
        int oldY;
        int oldWidth;
        int oldHeight;
        /// <summary>
        /// sequentialMode is true only after Open Sequentially, and sequentialIndex points into
        /// inFileNames. drawFrameInIdle asks Application_Idle to repaint the picture and draw the
        /// frame once.
        /// </summary>
        bool sequentialMode = false;
        int sequentialIndex = 0;
        bool drawFrameInIdle = false;

        private System.ComponentModel.IContainer components = null;
        private PictureBox pbPhoto;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem openSequentiallyToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private Button btnSave;
        private TextBox txtResults;
        private Button btnClose;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripSeparator separator1ToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private Button btnSkip;
        private ToolStripMenuItem closeToolStripMenuItem;
        private ToolStripMenuItem contentsToolStripMenuItem;
        private Button btnRotate;
        private Button btnBack;
        private ToolStripMenuItem loadOptionsToolStripMenuItem;
        private ToolStripMenuItem saveOptionsToolStripMenuItem;
        private ToolStripSeparator separator2ToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem skipToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem rotateToolStripMenuItem;
        private ToolStripMenuItem backToolStripMenuItem;
        private ToolStripMenuItem licenseToolStripMenuItem;
        
        /// <summary>
        /// GetRegistryValues must run before any handler uses frameRatio or the frame size. Every
        /// action button starts disabled, and their EnabledChanged handlers disable the matching
        /// menu items at the same time.
        /// </summary>
        public frmMain()
        {
            InitializeComponent();
            GetRegistryValues();
            Application.Idle += new EventHandler(Application_Idle);
            btnClose.Enabled = false;
            btnSave.Enabled = false;
            btnSkip.Enabled = false;
            btnRotate.Enabled = false;
            btnBack.Enabled = false;
        }

        /// <summary>
        /// Fits a fresh selection to the picture as the Zoom-mode PictureBox displays it, and sets
        /// the drag bounds. It returns early when there is no image or the control has zero height,
        /// leaving the old geometry in place. It first assumes the picture fills the control's
        /// height; if that would overflow sideways (selectionX &lt; 0), it redoes the maths for a
        /// picture that fills the width. The selection starts as wide as the picture at the frame
        /// ratio and is then shrunk to fit the other dimension.
        /// </summary>
        private void InitialisePictureBox()
        {
            // Initialise Variables
            if (pbPhoto.Image == null) { return; }
            if (pbPhoto.Height == 0) { return; }
            scaledPicRatio = (decimal)pbPhoto.Image.Width / pbPhoto.Image.Height;
            pictureBoxRatio = (decimal)pbPhoto.Width / pbPhoto.Height;
            // pbPhoto.Width divided by pictureBoxRatio is the control's height, so this equals the
            // control height times the image ratio. Example: a 984×540 control and a 3000×2000
            // image (ratio 1.5) give a scaled width of 810 and height of 540, selectionX = (984 −
            // 810)/2 = 87, and, with the default ratio, selectionHeight = 810/2.0513 ≈ 395.
            scaledPicWidth = Convert.ToInt32(pbPhoto.Width / pictureBoxRatio * scaledPicRatio);
            selectionWidth = scaledPicWidth;
            scaledPicHeight = (int)(selectionWidth / scaledPicRatio);
            selectionHeight = Convert.ToInt32(Decimal.Round(selectionWidth / frameRatio));
            selectionX = (pbPhoto.Width - scaledPicWidth) / 2;
            selectionY = 1;
            // Continuing the example: 480/3000 × 810 ≈ 130 on-screen pixels is the narrowest
            // allowed selection. The bounds run from x 87 to 897 and from y 1 to 540.
            minSelectionWidth = Convert.ToInt32((decimal)frameWidth / pbPhoto.Image.Width * scaledPicWidth);
            minSelectionX = selectionX;
            minSelectionY = 1;
            maxSelectionX = selectionX + selectionWidth;
            maxSelectionY = scaledPicHeight;

            // Handles a picture whose shape is wider than the control's. Example: a 4000×1000
            // image in a 984×540 control gives a scaled width of 2160 and selectionX −588. The
            // picture is then refitted to the width as 984×246, centred at y (540 − 246)/2 = 147,
            // with bounds from y 147 to 393.
            if (selectionX < 0)
            {
                scaledPicHeight = Convert.ToInt32(pbPhoto.Height * pictureBoxRatio / scaledPicRatio);
                selectionHeight = scaledPicHeight;
                scaledPicWidth = (int)(selectionHeight * scaledPicRatio);
                selectionWidth = scaledPicWidth;
                selectionHeight = Convert.ToInt32(Decimal.Round(selectionWidth / frameRatio));
                selectionY = (pbPhoto.Height - scaledPicHeight) / 2;
                selectionX = 1;
                // The minimum width here is the displayed height of frameHeight source pixels
                // times frameRatio, the same limit expressed through height.
                minSelectionWidth = Convert.ToInt32((decimal)frameHeight / pbPhoto.Image.Height * scaledPicHeight * frameRatio);
                minSelectionY = selectionY;
                minSelectionX = 1;
                maxSelectionX = selectionX + selectionWidth;
                maxSelectionY = scaledPicHeight + minSelectionY;
            }
            // If the height derived from the ratio does not fit, the selection is limited by
            // height instead and its width is recomputed from frameRatio. The next check does the
            // same for an over-wide selection.
            if (selectionHeight > scaledPicHeight)
            {
                selectionHeight = scaledPicHeight - minSelectionY;
                selectionWidth = Convert.ToInt32(Decimal.Round(selectionHeight * frameRatio));
            }
            if (selectionWidth > scaledPicWidth)
            {
                selectionWidth = scaledPicWidth - minSelectionX;
                selectionHeight = Convert.ToInt32(Decimal.Round(selectionWidth / frameRatio));
            }
            // DoEvents handles pending messages, including paints that set drawFrameInIdle, before
            // the new frame is requested. The old* values are set afterwards, so Application_Idle
            // draws the new selection.
            processMouseMovements = false;
            Application.DoEvents();
            drawFrameInIdle = true;
            oldX = selectionX;
            oldY = selectionY;
            oldWidth = selectionWidth;
            oldHeight = selectionHeight;
        }

        /// <summary>
        /// Opens one image. If loading fails, a message is shown and the current image, mode and
        /// settings are left as they were. On success the selection is refitted, single-file mode
        /// is set with the matching button texts, and the folder is stored for the next dialog. A
        /// frame redraw is requested even when the dialog is cancelled, because the dialog may have
        /// covered the frame.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog fd = new OpenFileDialog();

            fd.Multiselect = false;
            fd.DefaultExt = "jpg";
            fd.Filter = "JPEG Files (*.jpg)|*.jpg|All Files (*.)|*.*";
            fd.Title = "Open File";
            if (lastOpenedFolder != "")
            {
                fd.InitialDirectory = lastOpenedFolder;
            }

            DialogResult rtnval = fd.ShowDialog(this);
            Thread.Sleep(500);
            if (rtnval == DialogResult.OK)
            {
                // Display file information
                try { pbPhoto.Image = Image.FromFile(fd.FileName); }
                catch { MessageBox.Show("Failed to open file " + fd.FileName, "FrameSize Error"); return; }

                InitialisePictureBox();

                // Only the file name is kept, unlike sequential mode, which keeps full paths.
                // btnSave and GetOutputString use this value for the output file name and the
                // caption.
                inFileName = Path.GetFileName(fd.FileName);
                sequentialMode = false;

                btnSave.Text = "&Save";
                btnClose.Text = "&Close";
                btnSkip.Text = "S&kip";

                btnClose.Enabled = true;
                btnSkip.Enabled = false;
                btnSave.Enabled = true;
                btnRotate.Enabled = true;
                btnBack.Enabled = false;

                Text = "FrameSize - " + Path.GetFileName(inFileName);


                lastOpenedFolder = Path.GetDirectoryName(fd.FileName);
                WriteLastOpenedFolderToRegistry();
            }
            drawFrameInIdle = true;
        }

        /// <summary>
        /// Shows the options dialog modally, then refits the selection. InitialisePictureBox uses
        /// frameRatio, frameWidth and frameHeight as they stand once the dialog has closed.
        /// </summary>
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmOptions frm = new frmOptions();

            frm.ShowDialog(this);
            frm.Dispose();
            Application.DoEvents();
            Thread.Sleep(500);
            InitialisePictureBox();
        }

        private void pbPhoto_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Records the press point as the starting point of a move drag.
        /// </summary>
        private void pbPhoto_MouseDown(object sender, MouseEventArgs e)
        {
            movingFrom = new Point(e.X, e.Y);
        }

        /// <summary>
        /// Has two jobs. With no left button held, it hit-tests the pointer against the selection's
        /// edges, using a band of 3 pixels on each side, and picks the drag mode. With the left
        /// button held, it resizes or moves the selection in that mode while keeping frameRatio.
        /// Cursor shapes are set on every move in both cases. Finally, if the rectangle changed, it
        /// repaints the picture and redraws the reversible frame in screen coordinates.
        /// </summary>
        private void pbPhoto_MouseMove(object sender, MouseEventArgs e)
        {
            int eX = e.X;
            int eY = e.Y;

            if (processMouseMovements && pbPhoto.Image != null)
            {
                // The mode is chosen only while no button is held, so a drag keeps the edge it
                // started on even after the pointer leaves the 3-pixel band.
                if (e.Button != MouseButtons.Left)
                {
                    // Example: with selectionX 87, an x of 84 to 90 picks the left edge. Near the
                    // right edge, sizingFromFarSide is set, so the right edge moves and the left
                    // edge stays put.
                    if (eX >= selectionX - 3 && eX <= selectionX + 3) { sizingWE = true; sizingNS = false; sizingNWSE = false; moving = false; sizingFromFarSide = false; }
                    else if (eX >= selectionX + selectionWidth - 3 && eX <= selectionX + selectionWidth + 3) { sizingWE = true; sizingNS = false; sizingNWSE = false; moving = false; sizingFromFarSide = true; }
                    else { sizingWE = false; sizingNWSE = false; }
                    // The tests for horizontal edges run after the tests for vertical edges and
                    // take priority. The exception is the bottom edge, which is ignored when a
                    // left or right edge was already chosen.
                    if (eY >= selectionY - 3 && eY <= selectionY + 3) { sizingNS = true; sizingWE = false; sizingNWSE = false; moving = false; sizingFromFarSide = false; }
                    else if (eY >= selectionY + selectionHeight - 3 && eY <= selectionY + selectionHeight + 3 && !sizingWE) { sizingWE = false; sizingNS = true; sizingNWSE = false; moving = false; sizingFromFarSide = true; }
                    else { sizingNS = false; sizingNWSE = false; }
                }

                // The cursor assignments are ordered so that later, more specific tests override
                // earlier ones; the corner tests override the edge tests.
                if ((eX >= selectionX - 3 && eX <= selectionX + 3) || (eX >= selectionX + selectionWidth - 3 && eX <= selectionX + selectionWidth + 3)) { Cursor.Current = Cursors.SizeWE; }
                if ((eY >= selectionY - 3 && eY <= selectionY + 3) || (eY >= selectionY + selectionHeight - 3 && eY <= selectionY + selectionHeight + 3)) { Cursor.Current = Cursors.SizeNS; }

                // Only the top-left corner is a true resize mode. The other corners only change
                // the cursor, and dragging them acts on whichever edge mode the tests above chose.
                if (eX >= selectionX - 3 && eX <= selectionX + 3 && eY >= selectionY - 3 && eY <= selectionY + 3) { Cursor.Current = Cursors.SizeNWSE; sizingNWSE = true; sizingNS = false; sizingWE = false; moving = false; sizingFromFarSide = false; }
                if (eX >= selectionX + selectionWidth - 3 && eX <= selectionX + selectionWidth + 3 && eY >= selectionY - 3 && eY <= selectionY + 3) { Cursor.Current = Cursors.SizeNESW; }
                if (eX >= selectionX - 3 && eX <= selectionX + 3 && eY >= selectionY + selectionHeight - 3 && eY <= selectionY + selectionHeight + 3) { Cursor.Current = Cursors.SizeNESW; }
                if (eX >= selectionX + selectionWidth - 3 && eX <= selectionX + selectionWidth + 3 && eY >= selectionY + selectionHeight - 3 && eY <= selectionY + selectionHeight + 3) { Cursor.Current = Cursors.SizeNWSE; }

                // Inside the rectangle and away from every edge, a drag moves the whole selection.
                if (!sizingWE && !sizingNS && !sizingNWSE && eX > selectionX && eX < selectionX + selectionWidth && eY > selectionY && eY < selectionY + selectionHeight) { Cursor.Current = Cursors.SizeAll; sizingNS = false; sizingWE = false; moving = true; sizingFromFarSide = false; }

                if (e.Button == MouseButtons.Left)
                {
                    // The pointer is first clamped to the picture's bounds, so no edge can be
                    // dragged off the image.
                    if (eY > maxSelectionY) { eY = maxSelectionY; }
                    if (eX > maxSelectionX) { eX = maxSelectionX; }
                    if (eY < minSelectionY) { eY = minSelectionY; }
                    if (eX < minSelectionX) { eX = minSelectionX; }
                    // These snap limits keep the other dimension, which is tied to the dragged one
                    // by the ratio, inside the bounds. Example: with selectionX 87, maxSelectionX
                    // 897 and ratio 2.0513, the bottom edge cannot go below selectionY +
                    // 810/2.0513 ≈ selectionY + 395, because the width that height implies would
                    // pass the right bound.
                    if (sizingNS || sizingWE)
                    {
                        int snapBottom = Convert.ToInt32((maxSelectionX - selectionX) / frameRatio + selectionY);
                        if (eY > snapBottom) { eY = snapBottom; }
                        int snapTop =  Convert.ToInt32(selectionY + selectionHeight - (maxSelectionX - selectionX) / frameRatio);
                        if (eY < snapTop) { eY = snapTop; }
                        int snapLeft = Convert.ToInt32(selectionX + selectionWidth - (maxSelectionY - selectionY) * frameRatio);
                        if (eX < snapLeft) { eX = snapLeft; }
                        int snapRight = Convert.ToInt32(selectionX + (maxSelectionY - selectionY) * frameRatio);
                        if (eX > snapRight) { eX = snapRight; }
                        // Enforces the minimum size. A left-edge drag stops minSelectionWidth
                        // short of the right edge, and a right-edge drag stops minSelectionWidth
                        // past the left edge. The vertical case uses the minimum height,
                        // minSelectionWidth / frameRatio.
                        if (sizingWE)
                        {
                            if (!sizingFromFarSide)
                            {
                                int maxLeft = selectionX + selectionWidth - minSelectionWidth;
                                if (eX > maxLeft) { eX = maxLeft; }
                            }
                            else
                            {
                                int minRight = selectionX + minSelectionWidth;
                                if (eX < minRight) { eX = minRight; }
                            }
                        }
                        if (sizingNS)
                        {
                            if (!sizingFromFarSide)
                            {
                                int maxTop = selectionY + selectionHeight - Convert.ToInt32(minSelectionWidth / frameRatio);
                                if (eY > maxTop) { eY = maxTop; }
                            }
                            else
                            {
                                int minBottom = selectionY + Convert.ToInt32(minSelectionWidth / frameRatio);
                                if (eY < minBottom) { eY = minBottom; }
                            }
                        }
                    }
                    // For the top-left corner, the top edge cannot rise so high that the width,
                    // growing leftwards from the fixed right edge, would pass minSelectionX. It
                    // also cannot drop below the minimum height.
                    if (sizingNWSE)
                    {
                        int snapTop = Convert.ToInt32(selectionY + selectionHeight - (selectionX + selectionWidth - minSelectionX) / frameRatio);
                        if (eY < snapTop) { eY = snapTop; }
                        int maxTop = selectionY + selectionHeight - Convert.ToInt32(minSelectionWidth / frameRatio);
                        if (eY > maxTop) { eY = maxTop; }
                    }

                    // For the left edge, the right edge stays fixed and the width absorbs the
                    // change. For the right edge, the width becomes the pointer x minus
                    // selectionX. In both cases the height is then derived from the new width.
                    // Example: selectionX 87, width 810 and pointer x 187 give width 710,
                    // selectionX 187 and height 710/2.0513 ≈ 346.
                    if (sizingWE)
                    {
                        if (!sizingFromFarSide)
                        {
                            selectionWidth = selectionWidth - eX + selectionX;
                            selectionX = eX;
                        }
                        else
                        {
                            selectionWidth = selectionWidth - (selectionX + selectionWidth) + eX;
                        }
                        selectionHeight = Convert.ToInt32(Decimal.Round(selectionWidth / frameRatio));
                    }
                    // For the top or bottom edge, the height changes and the width is derived from
                    // it. selectionX is unchanged, so the right edge moves as the width changes.
                    if (sizingNS)
                    {
                        if (!sizingFromFarSide)
                        {
                            selectionHeight = selectionHeight - eY + selectionY;
                            selectionY = eY;
                            selectionWidth = Convert.ToInt32(Decimal.Round(selectionHeight * frameRatio));
                        }
                        else
                        {
                            selectionHeight = selectionHeight - (selectionY + selectionHeight) + eY;
                            selectionWidth = Convert.ToInt32(Decimal.Round(selectionHeight * frameRatio));
                        }
                        selectionWidth = Convert.ToInt32(Decimal.Round(selectionHeight * frameRatio));
                    }
                    // For the top-left corner, the bottom and right edges stay fixed. selectionX
                    // is shifted by the change in width so that the right edge keeps its place.
                    if (sizingNWSE)
                    {
                        if (!sizingFromFarSide)
                        {
                            selectionHeight = selectionHeight - eY + selectionY;
                            selectionY = eY;
                            selectionX = selectionX + selectionWidth - Convert.ToInt32(Decimal.Round(selectionHeight * frameRatio));
                            selectionWidth = Convert.ToInt32(Decimal.Round(selectionHeight * frameRatio));
                        }
                        selectionWidth = Convert.ToInt32(Decimal.Round(selectionHeight * frameRatio));
                    }
                    // Shifts the selection by the offset since the last event, then makes the
                    // current point the new reference. The bounds are not applied here but in the
                    // redraw block below.
                    if (moving)
                    {
                        selectionX = selectionX - (movingFrom.X - eX);
                        selectionY = selectionY - (movingFrom.Y - eY);

                        movingFrom = new Point(eX, eY);
                    }
                }

                // Redraws only when the rectangle differs from the one last drawn. Refresh
                // repaints the picture, which erases the previous reversible frame. The new frame
                // is then drawn in screen coordinates, using the control's position mapped through
                // PointToScreen.
                if (sizingNS || sizingWE || sizingNWSE)
                {
                    if (oldX != selectionX || oldY != selectionY || oldWidth != selectionWidth || oldHeight != selectionHeight)
                    {
                        Point ps = PointToScreen(new Point(pbPhoto.Left, pbPhoto.Top));

                        pbPhoto.Refresh();
                        Point p = new Point(selectionX + ps.X, selectionY + ps.Y);
                        Size s = new Size(selectionWidth, selectionHeight);

                        ControlPaint.DrawReversibleFrame(new Rectangle(p, s), Color.White, FrameStyle.Thick);
                        oldX = selectionX;
                        oldY = selectionY;
                        oldWidth = selectionWidth;
                        oldHeight = selectionHeight;
                    }

                }
                // Clamps the moved rectangle back inside the bounds before drawing, so a fast drag
                // past an edge leaves the selection flush with that edge.
                if (moving)
                {
                    if (oldX != selectionX || oldY != selectionY)
                    {
                        if (selectionX < minSelectionX) { selectionX = minSelectionX; }
                        if (selectionY < minSelectionY) { selectionY = minSelectionY; }
                        if (selectionX + selectionWidth > maxSelectionX) { selectionX = maxSelectionX - selectionWidth; }
                        if (selectionY + selectionHeight > maxSelectionY) { selectionY = maxSelectionY - selectionHeight; }
                        Point ps = PointToScreen(new Point(pbPhoto.Left, pbPhoto.Top));
                        pbPhoto.Refresh();
                        Point p = new Point(selectionX + ps.X, selectionY + ps.Y);
                        Size s = new Size(selectionWidth, selectionHeight);
                        ControlPaint.DrawReversibleFrame(new Rectangle(p, s), Color.White, FrameStyle.Thick);
                        oldX = selectionX;
                        oldY = selectionY;
                        oldWidth = selectionWidth;
                        oldHeight = selectionHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Ends a drag. sizingNWSE is not cleared here; the next hover test with no button held
        /// resets it once the pointer is away from the corner.
        /// </summary>
        private void pbPhoto_MouseUp(object sender, MouseEventArgs e)
        {
            sizingWE = false;
            sizingNS = false;
            moving = false;
            sizingFromFarSide = false;
        }

        /// <summary>
        /// Leaving the control cancels the edge and move modes. sizingFromFarSide and sizingNWSE
        /// are left for the next hover test to reset.
        /// </summary>
        private void pbPhoto_MouseLeave(object sender, EventArgs e)
        {
            sizingWE = false;
            sizingNS = false;
            moving = false;
        }

        /// <summary>
        /// Returns the first installed image encoder whose MIME type matches exactly, or null when
        /// none does.
        /// </summary>
        private ImageCodecInfo GetImageCodecInfo(string mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; j++)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// Builds one caption line from up to five slot values, in slot order. Each slot that
        /// matches a type appends its text, joined by " - ". The date and time are skipped while
        /// dateTaken still has the year 1900 that btnSave uses when no date was read. The file
        /// name, date and time always add a separator when text comes before them; the text fields
        /// add one only when they are non-empty. Example: slots fileName, pictureTitle and
        /// cameraModel, with title "" and model "X1", give "a.jpg - X1".
        /// </summary>
        private string GetOutputString(string infoStamp1, string infoStamp2, string infoStamp3, string infoStamp4, string infoStamp5, DateTime dateTaken, string fileName, string pictureTitle, string pictureSubject, string pictureAuthor, string cameraMake, string cameraModel)
        {
            string rtnVal = "";

            // Cuts inFileName down to its file-name part. In sequential mode this overwrites the
            // full path stored in the field itself.
            inFileName = Path.GetFileName(inFileName);

            // An empty slot adds nothing. A slot value that matches none of the types below also
            // adds nothing.
            if (infoStamp1 != "")
            {
                if (infoStamp1 == infoStampTypes.dateTaken)
                {
                    if (dateTaken.Year != 1900)
                    {
                        if (rtnVal != "") { rtnVal += " - "; }
                        rtnVal += dateTaken.ToShortDateString();
                    }
                }
                if (infoStamp1 == infoStampTypes.timeTaken)
                {
                    if (dateTaken.Year != 1900)
                    {
                        if (rtnVal != "") { rtnVal += " - "; }
                        rtnVal += dateTaken.ToShortTimeString();
                    }
                }
                if (infoStamp1 == infoStampTypes.fileName)
                {
                    if (rtnVal != "") { rtnVal += " - "; }
                    rtnVal += inFileName;
                }
                if (infoStamp1 == infoStampTypes.pictureTitle)
                {
                    if (rtnVal != "" && pictureTitle != "") { rtnVal += " - "; }
                    rtnVal += pictureTitle;
                }
                if (infoStamp1 == infoStampTypes.cameraMake)
                {
                    if (rtnVal != "" && cameraMake != "") { rtnVal += " - "; }
                    rtnVal += cameraMake;
                }
                if (infoStamp1 == infoStampTypes.cameraModel)
                {
                    if (rtnVal != "" && cameraModel != "") { rtnVal += " - "; }
                    rtnVal += cameraModel;
                }
                if (infoStamp1 == infoStampTypes.pictureSubject)
                {
                    if (rtnVal != "" && pictureSubject != "") { rtnVal += " - "; }
                    rtnVal += pictureSubject;
                }
                if (infoStamp1 == infoStampTypes.pictureAuthor)
                {
                    if (rtnVal != "" && pictureAuthor != "") { rtnVal += " - "; }
                    rtnVal += pictureAuthor;
                }
            }
            if (infoStamp2 != "")
            {
                if (infoStamp2 == infoStampTypes.dateTaken)
                {
                    if (dateTaken.Year != 1900)
                    {
                        if (rtnVal != "") { rtnVal += " - "; }
                        rtnVal += dateTaken.ToShortDateString();
                    }
                }
                if (infoStamp2 == infoStampTypes.timeTaken)
                {
                    if (dateTaken.Year != 1900)
                    {
                        if (rtnVal != "") { rtnVal += " - "; }
                        rtnVal += dateTaken.ToShortTimeString();
                    }
                }
                if (infoStamp2 == infoStampTypes.fileName)
                {
                    if (rtnVal != "") { rtnVal += " - "; }
                    rtnVal += inFileName;
                }
                if (infoStamp2 == infoStampTypes.pictureTitle)
                {
                    if (rtnVal != "" && pictureTitle != "") { rtnVal += " - "; }
                    rtnVal += pictureTitle;
                }
                if (infoStamp2 == infoStampTypes.cameraMake)
                {
                    if (rtnVal != "" && cameraMake != "") { rtnVal += " - "; }
                    rtnVal += cameraMake;
                }
                if (infoStamp2 == infoStampTypes.cameraModel)
                {
                    if (rtnVal != "" && cameraModel != "") { rtnVal += " - "; }
                    rtnVal += cameraModel;
                }
                if (infoStamp2 == infoStampTypes.pictureSubject)
                {
                    if (rtnVal != "" && pictureSubject != "") { rtnVal += " - "; }
                    rtnVal += pictureSubject;
                }
                if (infoStamp2 == infoStampTypes.pictureAuthor)
                {
                    if (rtnVal != "" && pictureAuthor != "") { rtnVal += " - "; }
                    rtnVal += pictureAuthor;
                }
            }
            if (infoStamp3 != "")
            {
                if (infoStamp3 == infoStampTypes.dateTaken)
                {
                    if (dateTaken.Year != 1900)
                    {
                        if (rtnVal != "") { rtnVal += " - "; }
                        rtnVal += dateTaken.ToShortDateString();
                    }
                }
                if (infoStamp3 == infoStampTypes.timeTaken)
                {
                    if (dateTaken.Year != 1900)
                    {
                        if (rtnVal != "") { rtnVal += " - "; }
                        rtnVal += dateTaken.ToShortTimeString();
                    }
                }
                if (infoStamp3 == infoStampTypes.fileName)
                {
                    if (rtnVal != "") { rtnVal += " - "; }
                    rtnVal += inFileName;
                }
                if (infoStamp3 == infoStampTypes.pictureTitle)
                {
                    if (rtnVal != "" && pictureTitle != "") { rtnVal += " - "; }
                    rtnVal += pictureTitle;
                }
                if (infoStamp3 == infoStampTypes.cameraMake)
                {
                    if (rtnVal != "" && cameraMake != "") { rtnVal += " - "; }
                    rtnVal += cameraMake;
                }
                if (infoStamp3 == infoStampTypes.cameraModel)
                {
                    if (rtnVal != "" && cameraModel != "") { rtnVal += " - "; }
                    rtnVal += cameraModel;
                }
                if (infoStamp3 == infoStampTypes.pictureSubject)
                {
                    if (rtnVal != "" && pictureSubject != "") { rtnVal += " - "; }
                    rtnVal += pictureSubject;
                }
                if (infoStamp3 == infoStampTypes.pictureAuthor)
                {
                    if (rtnVal != "" && pictureAuthor != "") { rtnVal += " - "; }
                    rtnVal += pictureAuthor;
                }
            }
            if (infoStamp4 != "")
            {
                if (infoStamp4 == infoStampTypes.dateTaken)
                {
                    if (dateTaken.Year != 1900)
                    {
                        if (rtnVal != "") { rtnVal += " - "; }
                        rtnVal += dateTaken.ToShortDateString();
                    }
                }
                if (infoStamp4 == infoStampTypes.timeTaken)
                {
                    if (dateTaken.Year != 1900)
                    {
                        if (rtnVal != "") { rtnVal += " - "; }
                        rtnVal += dateTaken.ToShortTimeString();
                    }
                }
                if (infoStamp4 == infoStampTypes.fileName)
                {
                    if (rtnVal != "") { rtnVal += " - "; }
                    rtnVal += inFileName;
                }
                if (infoStamp4 == infoStampTypes.pictureTitle)
                {
                    if (rtnVal != "" && pictureTitle != "") { rtnVal += " - "; }
                    rtnVal += pictureTitle;
                }
                if (infoStamp4 == infoStampTypes.cameraMake)
                {
                    if (rtnVal != "" && cameraMake != "") { rtnVal += " - "; }
                    rtnVal += cameraMake;
                }
                if (infoStamp4 == infoStampTypes.cameraModel)
                {
                    if (rtnVal != "" && cameraModel != "") { rtnVal += " - "; }
                    rtnVal += cameraModel;
                }
                if (infoStamp4 == infoStampTypes.pictureSubject)
                {
                    if (rtnVal != "" && pictureSubject != "") { rtnVal += " - "; }
                    rtnVal += pictureSubject;
                }
                if (infoStamp4 == infoStampTypes.pictureAuthor)
                {
                    if (rtnVal != "" && pictureAuthor != "") { rtnVal += " - "; }
                    rtnVal += pictureAuthor;
                }
            }
            if (infoStamp5 != "")
            {
                if (infoStamp5 == infoStampTypes.dateTaken)
                {
                    if (dateTaken.Year != 1900)
                    {
                        if (rtnVal != "") { rtnVal += " - "; }
                        rtnVal += dateTaken.ToShortDateString();
                    }
                }
                if (infoStamp5 == infoStampTypes.timeTaken)
                {
                    if (dateTaken.Year != 1900)
                    {
                        if (rtnVal != "") { rtnVal += " - "; }
                        rtnVal += dateTaken.ToShortTimeString();
                    }
                }
                if (infoStamp5 == infoStampTypes.fileName)
                {
                    if (rtnVal != "") { rtnVal += " - "; }
                    rtnVal += inFileName;
                }
                if (infoStamp5 == infoStampTypes.pictureTitle)
                {
                    if (rtnVal != "" && pictureTitle != "") { rtnVal += " - "; }
                    rtnVal += pictureTitle;
                }
                if (infoStamp5 == infoStampTypes.cameraMake)
                {
                    if (rtnVal != "" && cameraMake != "") { rtnVal += " - "; }
                    rtnVal += cameraMake;
                }
                if (infoStamp5 == infoStampTypes.cameraModel)
                {
                    if (rtnVal != "" && cameraModel != "") { rtnVal += " - "; }
                    rtnVal += cameraModel;
                }
                if (infoStamp5 == infoStampTypes.pictureSubject)
                {
                    if (rtnVal != "" && pictureSubject != "") { rtnVal += " - "; }
                    rtnVal += pictureSubject;
                }
                if (infoStamp5 == infoStampTypes.pictureAuthor)
                {
                    if (rtnVal != "" && pictureAuthor != "") { rtnVal += " - "; }
                    rtnVal += pictureAuthor;
                }
            }
            return rtnVal;
        }

        /// <summary>
        /// Produces the output picture. It maps the selection from screen pixels back to source
        /// pixels and creates a bitmap of frameWidth×frameHeight. It copies the source's property
        /// items into that bitmap, replacing the two size items with the frame size and reading
        /// caption data along the way. It then draws the scaled crop, optionally adds
        /// half-transparent caption bars with text, and saves the result as "&lt;name&gt;_fs.jpg"
        /// in outputFolder. Finally it logs the result and, in sequential mode, loads the next file
        /// or ends the run.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Create frame image
            Bitmap sliderFrameImage;
            Graphics sliderFrameGraphics;
            int scx;
            int scy;
            int scw;
            int sch;
            int pictureLeft;
            int pictureTop;
            #region PropertyItem
            byte[] frameWidthBytes = new byte[4];
            byte[] frameHeightBytes = new byte[4];
            string outString;
            #endregion
            #region InfoStampTextEtcetera
            // fade holds the image attributes used to draw the caption bars. clrMtx becomes its
            // colour matrix when infoStamp is on.
            ImageAttributes fade = new ImageAttributes();
            ColorMatrix clrMtx = new ColorMatrix();
            Bitmap topBar;
            Graphics topBarGraphics;
            Bitmap bottomBar;
            Graphics bottomBarGraphics;
            string topText = "";
            string bottomText = "";
            string infoStampDateString = "";
            string infoStampPictureTitle = "";
            string infoStampPictureSubject = "";
            string infoStampPictureAuthor = "";
            string infoStampCameraMake = "";
            string infoStampCameraModel = "";
            SizeF sz;
            int ImageTextFontSize;
            int ImageInfoRowsHeight;
            // A year of 1900 is the "no date" marker that GetOutputString tests for. It remains
            // unless a date property is parsed.
            DateTime imageDateTaken = new DateTime(1900, 1, 1, 0, 0, 0);
            // Used only for measuring: its width at a given font size sets the caption font size,
            // so the font scales with frameWidth rather than with the caption's own length.
            string longString = "888888888888888888888888888888888888888888888888888888888888888888888888888888888888888";
            // Two spaces kept between the caption and the edge of the picture. Trailing spaces
            // count when measuring because MeasureTrailingSpaces is set on SF.
            string textPadding = "  ";
            StringFormat SF = new StringFormat();
            int topTextWidth;
            int bottomTextWidth;
            int fadeWidth;
            int topSolidWidth;
            int bottomSolidWidth;
            #endregion
            PropertyItem widthItem = null;
            PropertyItem heightItem = null;

            // Determine source furthest left and top corners and cropped size
            pictureLeft = (pbPhoto.Width - scaledPicWidth) / 2;
            pictureTop = (pbPhoto.Height - scaledPicHeight) / 2;
            // Sizes in source pixels: the selection width divided by the displayed width, times
            // the image width. Example: a 3000×2000 image shown at 810×540, with a selection 405
            // wide at (222, 55), gives scw = 1500, sch = 1500 × 234/480 ≈ 731, scx = (222 −
            // 87)/810 × 3000 = 500 and scy = 55/540 × 2000 ≈ 204.
            scw = Convert.ToInt32((decimal)selectionWidth / scaledPicWidth * pbPhoto.Image.Width);
            // The height comes from the source width and frameRatio, not from selectionHeight, so
            // on-screen rounding cannot change the shape of the output.
            sch = Convert.ToInt32(scw / frameRatio);
            // pictureLeft and pictureTop repeat the centring offsets used in InitialisePictureBox,
            // so scx and scy are measured from the picture's own top-left corner.
            scx = Convert.ToInt32(((decimal)selectionX - pictureLeft) / scaledPicWidth * pbPhoto.Image.Width);
            scy = Convert.ToInt32(((decimal)selectionY - pictureTop) / scaledPicHeight * pbPhoto.Image.Height);

            // The output always has exactly the frame size; DrawImage below scales the crop into
            // it.
            sliderFrameImage = new Bitmap(frameWidth, frameHeight);

            int itemIndex = 0;
            // pItm is never read. itemIndex tracks the same position so PropertyItems can be
            // indexed directly. Each access to PropertyItems returns a fresh array, so changes to
            // widthItem or heightItem do not touch the source image.
            foreach (PropertyItem pItm in pbPhoto.Image.PropertyItems)
            {
                // Reset on every pass so that only the current item can be replaced by a size
                // item.
                widthItem = null;
                heightItem = null;
                try
                {
                    // An exception anywhere in these steps skips the rest of the item, including
                    // the copy at the end, so an item that fails to parse is not copied to the
                    // output.
                    if (pbPhoto.Image.PropertyItems[itemIndex].Id == 36867)
                    {
                        infoStampDateString = Encoding.ASCII.GetString(pbPhoto.Image.PropertyItems[itemIndex].Value, 0, pbPhoto.Image.PropertyItems[itemIndex].Len);
                        // The date text is read at fixed positions: year from characters 0–3,
                        // month 5–6, day 8–9, hour 11–12, minute 14–15 and second 17–18. Shorter
                        // text leaves the 1900 marker in place. Non-numeric text at those
                        // positions throws, so the item is skipped.
                        if (infoStampDateString.Length >= 19)
                        {
                            imageDateTaken = new DateTime(Convert.ToInt32(infoStampDateString.Substring(0, 4)), Convert.ToInt32(infoStampDateString.Substring(5, 2)), Convert.ToInt32(infoStampDateString.Substring(8, 2)), Convert.ToInt32(infoStampDateString.Substring(11, 2)), Convert.ToInt32(infoStampDateString.Substring(14, 2)), Convert.ToInt32(infoStampDateString.Substring(17, 2)));
                        }
                    }
                    if (pbPhoto.Image.PropertyItems[itemIndex].Id == 40091)
                    {
                        // These items are decoded as UTF-16. One trailing NUL character is removed
                        // and surrounding whitespace is trimmed. An empty value makes Substring
                        // throw, so that item is neither read nor copied.
                        infoStampPictureTitle = Encoding.Unicode.GetString(pbPhoto.Image.PropertyItems[itemIndex].Value, 0, pbPhoto.Image.PropertyItems[itemIndex].Len);
                        if (infoStampPictureTitle.Substring(infoStampPictureTitle.Length - 1, 1) == "\0") { infoStampPictureTitle = infoStampPictureTitle.Substring(0, infoStampPictureTitle.Length - 1); }
                        infoStampPictureTitle = infoStampPictureTitle.Trim();
                    }
                    if (pbPhoto.Image.PropertyItems[itemIndex].Id == 40095)
                    {
                        infoStampPictureSubject = Encoding.Unicode.GetString(pbPhoto.Image.PropertyItems[itemIndex].Value, 0, pbPhoto.Image.PropertyItems[itemIndex].Len);
                        if (infoStampPictureSubject.Substring(infoStampPictureSubject.Length - 1, 1) == "\0") { infoStampPictureSubject = infoStampPictureSubject.Substring(0, infoStampPictureSubject.Length - 1); }
                        infoStampPictureSubject = infoStampPictureSubject.Trim();
                    }
                    if (pbPhoto.Image.PropertyItems[itemIndex].Id == 40093)
                    {
                        infoStampPictureAuthor = Encoding.Unicode.GetString(pbPhoto.Image.PropertyItems[itemIndex].Value, 0, pbPhoto.Image.PropertyItems[itemIndex].Len);
                        if (infoStampPictureAuthor.Substring(infoStampPictureAuthor.Length - 1, 1) == "\0") { infoStampPictureAuthor = infoStampPictureAuthor.Substring(0, infoStampPictureAuthor.Length - 1); }
                        infoStampPictureAuthor = infoStampPictureAuthor.Trim();
                    }
                    if (pbPhoto.Image.PropertyItems[itemIndex].Id == 271)
                    {
                        // The camera make and model items are decoded as ASCII, with the same
                        // trailing-NUL and trim handling.
                        infoStampCameraMake = Encoding.ASCII.GetString(pbPhoto.Image.PropertyItems[itemIndex].Value, 0, pbPhoto.Image.PropertyItems[itemIndex].Len);
                        if (infoStampCameraMake.Substring(infoStampCameraMake.Length - 1, 1) == "\0") { infoStampCameraMake = infoStampCameraMake.Substring(0, infoStampCameraMake.Length - 1); }
                        infoStampCameraMake = infoStampCameraMake.Trim();
                    }
                    if (pbPhoto.Image.PropertyItems[itemIndex].Id == 272)
                    {
                        infoStampCameraModel = Encoding.ASCII.GetString(pbPhoto.Image.PropertyItems[itemIndex].Value, 0, pbPhoto.Image.PropertyItems[itemIndex].Len);
                        if (infoStampCameraModel.Substring(infoStampCameraModel.Length - 1, 1) == "\0") { infoStampCameraModel = infoStampCameraModel.Substring(0, infoStampCameraModel.Length - 1); }
                        infoStampCameraModel = infoStampCameraModel.Trim();
                    }
                    if (pbPhoto.Image.PropertyItems[itemIndex].Id == 40962)
                    {
                        // The two size items are rebuilt from item 0 of a fresh PropertyItems
                        // array. Each gets the frame's width or height as 4 bytes in the machine's
                        // byte order, with Len set to 4 and the Type of the source size item.
                        frameWidthBytes = BitConverter.GetBytes(frameWidth);
                        widthItem = pbPhoto.Image.PropertyItems[0];
                        widthItem.Id = 40962;
                        widthItem.Type = pbPhoto.Image.PropertyItems[itemIndex].Type;
                        widthItem.Len = 4;
                        widthItem.Value = frameWidthBytes;
                    }
                    if (pbPhoto.Image.PropertyItems[itemIndex].Id == 40963)
                    {
                        frameHeightBytes = BitConverter.GetBytes(frameHeight);
                        heightItem = pbPhoto.Image.PropertyItems[0];
                        heightItem.Id = 40963;
                        heightItem.Type = pbPhoto.Image.PropertyItems[itemIndex].Type;
                        heightItem.Len = 4;
                        heightItem.Value = frameHeightBytes;
                    }
                    // At most one of widthItem and heightItem is set in any pass, because each
                    // item has a single Id. When neither is set, the source item is copied
                    // unchanged.
                    if (widthItem != null)
                    {
                        sliderFrameImage.SetPropertyItem(widthItem);
                    }
                    else if (heightItem != null)
                    {
                        sliderFrameImage.SetPropertyItem(heightItem);
                    }
                    else
                    {
                        sliderFrameImage.SetPropertyItem(pbPhoto.Image.PropertyItems[itemIndex]);
                    }
                }
                catch
                {
                }
                itemIndex++;
            }

            // Creating this Graphics throws for indexed-pixel images, so only images that allow
            // drawing get past this point. The others are reported as a failed write.
            try { Graphics.FromImage(pbPhoto.Image).Dispose(); }
            catch { MessageBox.Show("Failed to write to file " + Path.Combine(outputFolder, Path.GetFileNameWithoutExtension(inFileName) + "_fs.jpg"), "FrameSize Error"); return; }

            // Destination 
            sliderFrameGraphics = Graphics.FromImage(sliderFrameImage);
            sliderFrameGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            // Stretches the source rectangle (scx, scy, scw, sch) to fill the whole output. Both
            // have the frame ratio, so the shape changes only by rounding.
            sliderFrameGraphics.DrawImage(pbPhoto.Image, new Rectangle(0, 0, frameWidth, frameHeight), new Rectangle(scx, scy, scw, sch), GraphicsUnit.Pixel);

            //===========================================================================
            // Info Stamp Text etc
            //===========================================================================

            SF.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

            // Caption bars and text are drawn only when infoStamp is on; otherwise the crop is
            // saved as it is.
            if (infoStamp)
            {
                // The default ColorMatrix is the identity matrix. Scaling alpha by 0.5 makes
                // anything drawn through fade half-transparent over the photo.
                clrMtx.Matrix00 = 1.0F;
                clrMtx.Matrix11 = 1.0F;
                clrMtx.Matrix22 = 1.0F;
                clrMtx.Matrix33 = 0.5F;
                // The loop grows the font one pixel at a time from 12 until the long sample string
                // is wider than the frame, then steps back one size. If even size 12 is too wide,
                // the result is 11. A wider frameWidth therefore gives a larger font.
                ImageTextFontSize = 12;
                // set to default as font size changes depending on picture width
                // Change font size depending on the length of picture width
                while (true)
                {
                    using (Font sizeFont = new Font("Microsoft Sans Serif", ImageTextFontSize, FontStyle.Regular, GraphicsUnit.Pixel))
                    {
                        sz = sliderFrameGraphics.MeasureString(longString, sizeFont, 0, SF);
                    }
                    if (Math.Round(sz.Width) > frameWidth) { break; }
                    ImageTextFontSize += 1;
                }
                ImageTextFontSize -= 1;
                sz = sliderFrameGraphics.MeasureString(longString, new Font("Microsoft Sans Serif", ImageTextFontSize, FontStyle.Regular, GraphicsUnit.Pixel), 0, SF);
                // The row height is the text height plus a twelfth of it, as an integer. Both bars
                // and the bottom text position use it.
                ImageInfoRowsHeight = Convert.ToInt32(sz.Height + sz.Height / 12.0F);
                fade.SetColorMatrix(clrMtx);
                fade.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipX);

                // Both captions use the same image data, but each uses its own slots.
                topText = GetOutputString(infoStampDataTop1, infoStampDataTop2, infoStampDataTop3, infoStampDataTop4, infoStampDataTop5, imageDateTaken, inFileName, infoStampPictureTitle, infoStampPictureSubject, infoStampPictureAuthor, infoStampCameraMake, infoStampCameraModel);
                bottomText = GetOutputString(infoStampDataBottom1, infoStampDataBottom2, infoStampDataBottom3, infoStampDataBottom4, infoStampDataBottom5, imageDateTaken, inFileName, infoStampPictureTitle, infoStampPictureSubject, infoStampPictureAuthor, infoStampCameraMake, infoStampCameraModel);

                // Each loop drops the last character until the padding plus the text fits in
                // frameWidth, or the text is empty, so an over-long caption is cut at its right
                // end.
                sliderFrameGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                while (true)
                {
                    sz = sliderFrameGraphics.MeasureString(textPadding + topText, new Font("Microsoft Sans Serif", ImageTextFontSize, FontStyle.Regular, GraphicsUnit.Pixel), 0, SF);
                    topTextWidth = Convert.ToInt32(Math.Round(sz.Width));
                    if ((topTextWidth <= frameWidth) || (topText == "")) { break; }
                    topText = topText.Substring(0, topText.Length - 1);
                }
                while (true)
                {
                    sz = sliderFrameGraphics.MeasureString(textPadding + bottomText, new Font("Microsoft Sans Serif", ImageTextFontSize, FontStyle.Regular, GraphicsUnit.Pixel), 0, SF);
                    bottomTextWidth = Convert.ToInt32(Math.Round(sz.Width));
                    if ((bottomTextWidth <= frameWidth) || (bottomText == "")) { break; }
                    bottomText = bottomText.Substring(0, bottomText.Length - 1);
                }

                // Each bar is solid under the text and fades over a quarter of the frame width.
                // Example, frameWidth 480: fadeWidth is 120, and a caption 300 wide gives a solid
                // part of 300 − floor(120/1.8) = 234. When left-aligned the fade then runs from
                // 234 to 354, so the bar reaches 54 pixels past the text.
                fadeWidth = frameWidth / 4;
                // Each backing bar is one text row high
                topBar = new Bitmap(frameWidth, ImageInfoRowsHeight);

                topBarGraphics = Graphics.FromImage(topBar);
                
                bottomBar = new Bitmap(frameWidth, ImageInfoRowsHeight);
                bottomBarGraphics = Graphics.FromImage(bottomBar);

                topSolidWidth = topTextWidth - Convert.ToInt32(Math.Floor(fadeWidth / 1.8));
                bottomSolidWidth = bottomTextWidth - Convert.ToInt32(Math.Floor(fadeWidth / 1.8));

                if (fadeWidth > 0)
                {
                    // Right-aligned, with the same numbers: the fade runs from 480 − 234 − 120 =
                    // 126 to 246, and the solid part from 246 to 480.
                    if (infoStampRightJustifyTop)
                    {
                        // Fade in towards the right, solid to the right edge
                        Rectangle fadeRect = new Rectangle(frameWidth - topSolidWidth - fadeWidth, 0, fadeWidth, ImageInfoRowsHeight);
                        Rectangle solidRect = new Rectangle(fadeRect.Right, 0, frameWidth - fadeRect.Right, ImageInfoRowsHeight);
                        // An angle of 0 makes the gradient horizontal across fadeRect, from
                        // transparent on the left to black on the right.
                        System.Drawing.Drawing2D.LinearGradientBrush fadeBrush = new System.Drawing.Drawing2D.LinearGradientBrush(fadeRect, Color.Transparent, Color.Black, 0.0F);
                        SolidBrush solidBlk = new SolidBrush(Color.Black);
                        fadeBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
                        topBarGraphics.FillRectangle(fadeBrush, fadeRect);
                        topBarGraphics.FillRectangle(solidBlk, solidRect);
                    }
                    else
                    {
                        // Solid from the left edge, fading out towards the right
                        Rectangle solidRect = new Rectangle(0, 0, topSolidWidth, ImageInfoRowsHeight);
                        Rectangle fadeRect = new Rectangle(solidRect.Right, 0, fadeWidth, ImageInfoRowsHeight);
                        System.Drawing.Drawing2D.LinearGradientBrush fadeBrush = new System.Drawing.Drawing2D.LinearGradientBrush(fadeRect, Color.Black, Color.Transparent, 0.0F);
                        SolidBrush solidBlk = new SolidBrush(Color.Black);
                        fadeBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
                        topBarGraphics.FillRectangle(fadeBrush, fadeRect);
                        topBarGraphics.FillRectangle(solidBlk, solidRect);
                    }

                    if (infoStampRightJustifyBottom)
                    {
                        // Fade in towards the right, solid to the right edge
                        Rectangle fadeRect = new Rectangle(frameWidth - bottomSolidWidth - fadeWidth, 0, fadeWidth, ImageInfoRowsHeight);
                        Rectangle solidRect = new Rectangle(fadeRect.Right, 0, frameWidth - fadeRect.Right, ImageInfoRowsHeight);
                        System.Drawing.Drawing2D.LinearGradientBrush fadeBrush = new System.Drawing.Drawing2D.LinearGradientBrush(fadeRect, Color.Transparent, Color.Black, 0.0F);
                        SolidBrush solidBlk = new SolidBrush(Color.Black);
                        fadeBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
                        bottomBarGraphics.FillRectangle(fadeBrush, fadeRect);
                        bottomBarGraphics.FillRectangle(solidBlk, solidRect);
                    }
                    else
                    {
                        // Solid from the left edge, fading out towards the right
                        Rectangle solidRect = new Rectangle(0, 0, bottomSolidWidth, ImageInfoRowsHeight);
                        Rectangle fadeRect = new Rectangle(solidRect.Right, 0, fadeWidth, ImageInfoRowsHeight);
                        System.Drawing.Drawing2D.LinearGradientBrush fadeBrush = new System.Drawing.Drawing2D.LinearGradientBrush(fadeRect, Color.Black, Color.Transparent, 0.0F);
                        SolidBrush solidBlk = new SolidBrush(Color.Black);
                        fadeBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
                        bottomBarGraphics.FillRectangle(fadeBrush, fadeRect);
                        bottomBarGraphics.FillRectangle(solidBlk, solidRect);
                    }
                }
                // A bar is drawn only when at least one of its slots is set and its caption text
                // is non-empty. It is drawn as one strip at the top or bottom edge, through the
                // fade attributes.
                if (infoStampDataTop1 != "" || infoStampDataTop2 != "" || infoStampDataTop3 != "" || infoStampDataTop4 != "" || infoStampDataTop5 != "")
                {
                    if (topText != "")
                    {
                        sliderFrameGraphics.DrawImage(topBar, new Rectangle(0, 0, frameWidth, ImageInfoRowsHeight), 0, 0, frameWidth, ImageInfoRowsHeight, GraphicsUnit.Pixel, fade);
                    }
                }
                if (infoStampDataBottom1 != "" || infoStampDataBottom2 != "" || infoStampDataBottom3 != "" || infoStampDataBottom4 != "" || infoStampDataBottom5 != "")
                {
                    if (bottomText != "")
                    {
                        sliderFrameGraphics.DrawImage(bottomBar, new Rectangle(0, frameHeight - ImageInfoRowsHeight, frameWidth, ImageInfoRowsHeight), 0, 0, frameWidth, ImageInfoRowsHeight, GraphicsUnit.Pixel, fade);
                    }
                }
                // For right alignment, the text plus padding is measured, then the text alone is
                // drawn at frameWidth minus that width, leaving the padding as a gap at the right
                // edge. For left alignment, the padding is put in front of the text and it is
                // drawn at x 0.
                if (infoStampRightJustifyTop)
                {
                    topText += textPadding;
                    sz = sliderFrameGraphics.MeasureString(topText, new Font("Microsoft Sans Serif", ImageTextFontSize, FontStyle.Regular, GraphicsUnit.Pixel), 0, SF);
                    topText = topText.Substring(0, topText.Length - textPadding.Length);
                    sliderFrameGraphics.DrawString(topText, new Font("Microsoft Sans Serif", ImageTextFontSize, FontStyle.Regular, GraphicsUnit.Pixel), new SolidBrush(Color.White), new Point(Convert.ToInt32((frameWidth) - Math.Round(sz.Width)), 0));
                }
                else
                {
                    topText = textPadding + topText;
                    sliderFrameGraphics.DrawString(topText, new Font("Microsoft Sans Serif", ImageTextFontSize, FontStyle.Regular, GraphicsUnit.Pixel), new SolidBrush(Color.White), new Point(0, 0));
                }
                if (infoStampRightJustifyBottom)
                {
                    bottomText += textPadding;
                    sz = sliderFrameGraphics.MeasureString(bottomText, new Font("Microsoft Sans Serif", ImageTextFontSize, FontStyle.Regular, GraphicsUnit.Pixel), 0, SF);
                    bottomText = bottomText.Substring(0, bottomText.Length - textPadding.Length);
                    sliderFrameGraphics.DrawString(bottomText, new Font("Microsoft Sans Serif", ImageTextFontSize, FontStyle.Regular, GraphicsUnit.Pixel), new SolidBrush(Color.White), new Point(Convert.ToInt32((frameWidth) - Math.Round(sz.Width)), frameHeight - ImageInfoRowsHeight));
                }
                else
                {
                    bottomText = textPadding + bottomText;
                    sliderFrameGraphics.DrawString(bottomText, new Font("Microsoft Sans Serif", ImageTextFontSize, FontStyle.Regular, GraphicsUnit.Pixel), new SolidBrush(Color.White), new Point(0, frameHeight - ImageInfoRowsHeight));
                }
            }

            // save the created jpg
            try
            {
                // The output folder is created on demand. Any failure here or during encoding or
                // saving shows one message and returns before logging or moving to the next file.
                if (!Directory.Exists(outputFolder))
                {
                    Directory.CreateDirectory(outputFolder);
                }
                // Example: the default outputQuality of 10 gives an encoder quality of 100; an
                // outputQuality of 0 gives 1.
                int intQuality = outputQuality * 10;
                if (intQuality == 0) { intQuality = 1; }
                ImageCodecInfo myImageCodecInfo = GetImageCodecInfo("image/jpeg");

                System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
                EncoderParameters myEncoderParameters = new EncoderParameters(1);
                EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, intQuality);
                myEncoderParameters.Param[0] = myEncoderParameter;

                // The output name is the source name without its extension plus "_fs.jpg", in
                // outputFolder.
                sliderFrameImage.Save(Path.Combine(outputFolder, Path.GetFileNameWithoutExtension(inFileName) + "_fs.jpg"), myImageCodecInfo, myEncoderParameters);
            }
            catch
            {
                MessageBox.Show("Failed to write to file " + Path.Combine(outputFolder, Path.GetFileNameWithoutExtension(inFileName) + "_fs.jpg"), "FrameSize Error");
                return;
            }
            // Update results textbox
            outString = "";
            // The log shows quality on a scale of 1 to 8: an outputQuality of 3 shows "1 (Min)"
            // and 10 shows "8 (Max)"; 2 or less shows nothing. New log lines are added at the top.
            if (outputQuality > 2)
            {
                outString = (outputQuality - 2).ToString();
                if (outString == "1") { outString += " (Min)"; }
                if (outString == "8") { outString += " (Max)"; }
            }
            txtResults.Text = "Output Image " + Path.GetFileNameWithoutExtension(inFileName) + "_fs.jpg Dimensions " + sliderFrameImage.Width + "x" + sliderFrameImage.Height + " Quality: " + outString + "\r\n" + txtResults.Text;
            
            // If sequential mode then open the next images
            sequentialIndex++;
            // sequentialIndex is incremented on every save but is read only in sequential mode.
            // Past the last file the session ends, with the same steps as Close. Otherwise the
            // next file is loaded and Back is enabled. If loading fails, a message is shown and
            // the index stays on the file that failed.
            if (sequentialMode)
            {
                if (sequentialIndex >= inFileNames.Length)
                {
                    pbPhoto.Image = null;
                    btnClose.Text = "&Close";
                    btnSave.Text = "&Save";
                    btnSkip.Text  = "S&kip";
                    btnSave.Enabled = false;
                    btnClose.Enabled = false;
                    btnSkip.Enabled = false;
                    btnRotate.Enabled = false;
                    btnBack.Enabled = false;
                    Text = "FrameSize";
                }
                else
                {
                    try { pbPhoto.Image = Image.FromFile(inFileNames[sequentialIndex]); }
                    catch { MessageBox.Show("Failed to open file " + inFileNames[sequentialIndex], "FrameSize Error"); return; }
                    InitialisePictureBox();

                    inFileName = inFileNames[sequentialIndex];
                    Text = "FrameSize - " + Path.GetFileName(inFileName) + " - Image " + (sequentialIndex + 1) + " of " + inFileNames.Length;
                    btnBack.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Runs whenever the message queue empties. It draws the selection frame once per request,
        /// and only while this form is active, an image is shown and no top-level menu is pressed,
        /// so the frame is never drawn over an open menu. It repaints the picture first to clear
        /// any stale frame, then draws the old* rectangle. Every call also turns mouse processing
        /// back on.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            if (drawFrameInIdle && ActiveForm == this && pbPhoto.Image != null && !fileToolStripMenuItem.Pressed && !editToolStripMenuItem.Pressed && !toolsToolStripMenuItem.Pressed && !helpToolStripMenuItem.Pressed)
            {
                pbPhoto.Refresh();
                Point ps = PointToScreen(new Point(pbPhoto.Left, pbPhoto.Top));
                Point p = new Point(oldX + ps.X, oldY + ps.Y);
                Size s = new Size(oldWidth, oldHeight);
                ControlPaint.DrawReversibleFrame(new Rectangle(p, s), Color.White, FrameStyle.Thick);
                drawFrameInIdle = false;
            }
            processMouseMovements = true;
        }

        /// <summary>
        /// The reversible frame is drawn on the screen, not inside the control, so repainting the
        /// picture erases it when the form loses focus.
        /// </summary>
        private void frmMain_Deactivate(object sender, EventArgs e)
        {
            if (pbPhoto.Image != null)
            {
                pbPhoto.Refresh();
            }
        }

        /// <summary>
        /// DoEvents lets pending paint messages run first; the flag then asks the idle handler to
        /// draw the frame again.
        /// </summary>
        private void frmMain_Activated(object sender, EventArgs e)
        {
            Application.DoEvents();
            drawFrameInIdle = true;
        }

        /// <summary>
        /// Works like openToolStripMenuItem_Click but for several files. The first file is loaded
        /// before inFileNames is replaced, so if it fails the previous list and mode stay intact.
        /// Full paths are kept in inFileNames and inFileName, and Save and Skip now move through
        /// the list. The folder stored is the one containing fd.FileName, the first file selected.
        /// </summary>
        private void openSequentiallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog fd = new OpenFileDialog();

            fd.Multiselect = true;
            fd.DefaultExt = "jpg";
            fd.Filter = "JPEG Files (*.jpg)|*.jpg|All Files (*.)|*.*";
            if (lastOpenedFolder != "")
            {
                fd.InitialDirectory = lastOpenedFolder;
            }

            DialogResult rtnval = fd.ShowDialog(this);
            Thread.Sleep(500);
            if (rtnval == DialogResult.OK)
            {
                try { pbPhoto.Image = Image.FromFile(fd.FileNames[0]); }
                catch { MessageBox.Show("Failed to open file " + fd.FileNames[0], "FrameSize Error"); return; }

                // Display file information
                inFileNames = fd.FileNames;
                // The index starts at the first file, so Back stays disabled until Save or Skip
                // moves forward.
                sequentialIndex = 0;
                inFileName = inFileNames[sequentialIndex];
                InitialisePictureBox();

                sequentialMode = true;
                btnSave.Text = "&Save and Next";
                btnClose.Text = "&Cancel";
                btnSkip.Text  = "S&kip and Next";
                btnClose.Enabled = true;
                btnSave.Enabled = true;
                btnSkip.Enabled = true;
                btnRotate.Enabled = true;
                btnBack.Enabled = false;
                Text = "FrameSize - " + Path.GetFileName(inFileName) + " - Image " + (sequentialIndex + 1) + " of " + inFileNames.Length;

                lastOpenedFolder = Path.GetDirectoryName(fd.FileName);
                WriteLastOpenedFolderToRegistry();
            }
            drawFrameInIdle = true;
        }

        /// <summary>
        /// Clears the picture and returns every button to its idle text and disabled state;
        /// closeToolStripMenuItem_Click repeats the same steps. With pbPhoto.Image null,
        /// Application_Idle no longer draws the frame.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            pbPhoto.Image = null;
            btnClose.Text = "&Close";
            btnSave.Text = "&Save";
            btnSkip.Text  = "S&kip";
            btnSave.Enabled = false;
            btnClose.Enabled = false;
            btnSkip.Enabled = false;
            btnRotate.Enabled = false;
            btnBack.Enabled = false;
            Text = "FrameSize";
        }

        /// <summary>
        /// Shows the version box, then requests a frame redraw because the box may have covered the
        /// frame.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("FrameSize Version 2.0.1\n\nFor information please visit www.frame-tools.example/framesize or email info@frame-tools.example", "About FrameSize");
            Thread.Sleep(500);
            drawFrameInIdle = true;
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Does the sequential step of btnSave_Click without saving: it loads the next file, or
        /// ends the session after the last one. Outside sequential mode only the index changes.
        /// </summary>
        private void btnSkip_Click(object sender, EventArgs e)
        {
            sequentialIndex++;
            if (sequentialMode)
            {
                if (sequentialIndex >= inFileNames.Length)
                {
                    pbPhoto.Image = null;
                    btnClose.Text = "&Close";
                    btnSave.Text = "&Save";
                    btnSkip.Text = "S&kip";
                    btnSave.Enabled = false;
                    btnClose.Enabled = false;
                    btnSkip.Enabled = false;
                    btnRotate.Enabled = false;
                    btnBack.Enabled = false;
                    Text = "FrameSize";
                }
                else
                {
                    try { pbPhoto.Image = Image.FromFile(inFileNames[sequentialIndex]); }
                    catch { MessageBox.Show("Failed to open file " + inFileNames[sequentialIndex], "FrameSize Error"); return; }
                    InitialisePictureBox();

                    inFileName = inFileNames[sequentialIndex];
                    Text = "FrameSize - " + Path.GetFileName(inFileName) + " - Image " + (sequentialIndex + 1) + " of " + inFileNames.Length;
                    btnBack.Enabled = true;
                }
            }
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pbPhoto.Image = null;
            btnClose.Text = "&Close";
            btnSave.Text = "&Save";
            btnSkip.Text = "S&kip";
            btnSave.Enabled = false;
            btnClose.Enabled = false;
            btnSkip.Enabled = false;
            btnRotate.Enabled = false;
            btnBack.Enabled = false;
            Text = "FrameSize";
        }

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.frame-tools.example/framesizehelp");
        }

        /// <summary>
        /// Refits the selection on every size change, because the anchored picture box resizes with
        /// the form; any drag in progress is reset. InitialisePictureBox returns early while the
        /// control has zero height. After a restore from minimised, a frame redraw is requested.
        /// </summary>
        private void frmMain_SizeChanged(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                formIsMinimised = true;
            }
            else
            {
                if (formIsMinimised)
                {
                    Thread.Sleep(500);
                    drawFrameInIdle = true;
                }
                formIsMinimised = false;
            }
            InitialisePictureBox();
        }

        /// <summary>
        /// Turns the image in memory a quarter turn clockwise, then refits the selection, since the
        /// picture's shape has changed.
        /// </summary>
        private void btnRotate_Click(object sender, EventArgs e)
        {
            if (pbPhoto.Image != null)
            {
                // Rotates the image held in memory. The crop uses the rotated pixels, and the file
                // on disk is left unchanged. A copy is rotated, as Mono's libgdiplus crashes when
                // rotating an image it has already drawn.
                pbPhoto.Image = (Image)pbPhoto.Image.Clone();
                pbPhoto.Image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                pbPhoto.Refresh();
                InitialisePictureBox();
            }
        }

        /// <summary>
        /// Steps one file back in sequential mode, and disables Back again on reaching the first
        /// file. Outside sequential mode only the index decreases.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            if (sequentialIndex > 0)
            {
                sequentialIndex--;
                if (sequentialMode)
                {
                    try { pbPhoto.Image = Image.FromFile(inFileNames[sequentialIndex]); }
                    catch { MessageBox.Show("Failed to open file " + inFileNames[sequentialIndex], "FrameSize Error"); return; }
                    InitialisePictureBox();

                    inFileName = inFileNames[sequentialIndex];
                    Text = "FrameSize - " + Path.GetFileName(inFileName) + " - Image " + (sequentialIndex + 1) + " of " + inFileNames.Length;
                    if (sequentialIndex == 0) { btnBack.Enabled = false; }
                }
            }
        }

        /// <summary>
        /// Any repaint of the picture erases the reversible frame, so every paint requests a
        /// redraw.
        /// </summary>
        private void pbPhoto_Paint(object sender, PaintEventArgs e)
        {
            drawFrameInIdle = true;
        }

        /// <summary>
        /// Closing a menu requests a redraw. The DropDownOpened handlers further down repaint the
        /// picture to remove the frame before the menu appears.
        /// </summary>
        private void fileToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            drawFrameInIdle = true;
        }

        private void editToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            drawFrameInIdle = true;
        }

        private void helpToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            drawFrameInIdle = true;
        }

        private void frmMain_LocationChanged(object sender, EventArgs e)
        {
            drawFrameInIdle = true;
        }

        /// <summary>
        /// Returns the options folder inside the APPDATA environment folder, creating it if needed.
        /// If it cannot be created, a message is shown and "" is returned. The result sets the
        /// initial directory of the save and load dialogs.
        /// </summary>
        private String CreateOptionsFolder()
        {
            string rtnFolder = "";

            try
            {
                rtnFolder = Environment.GetEnvironmentVariable("APPDATA");
            }
            catch
            {
                MessageBox.Show("Application data folder not found (APPDATA Environment Variable is not defined)" + rtnFolder, "FrameSize Error");
                return "";
            }

            rtnFolder += "\\FrameSize Options";

            if (!Directory.Exists(rtnFolder))
            {
                try
                {
                    Directory.CreateDirectory(rtnFolder);
                }
                catch
                {
                    MessageBox.Show("Failed to create folder " + rtnFolder, "FrameSize Error");
                    return "";
                }
            }

            return rtnFolder;
        }

        /// <summary>
        /// Writes the current settings as a single row of an "Options" table in a DataSet, with the
        /// schema embedded so the load handler gets each column back with its type. Column types
        /// come from each value's runtime type. If writing fails, a message is shown and nothing is
        /// logged.
        /// </summary>
        private void saveOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataSet dsOptions = new DataSet();
            DataTable dtOptions = new DataTable();
            DataRow drOptions;
            string optionsFolder = CreateOptionsFolder();
            string outPath;
            DialogResult rtnval;

            SaveFileDialog fd = new SaveFileDialog();
            fd.AddExtension = true;
            fd.CheckPathExists = true;
            fd.DefaultExt = ".xml";
            fd.Filter = "XML Files (*.xml)|*.xml";
            fd.InitialDirectory = optionsFolder;
            fd.OverwritePrompt = true;
            fd.Title = "Save FrameSize Options";

            rtnval = fd.ShowDialog();
            Thread.Sleep(500);
            if (rtnval == DialogResult.OK)
            {
                // Define and create the tables and columns 
                dtOptions.TableName = "Options";

                dtOptions.Columns.Add("FrameWidth", frameWidth.GetType());
                dtOptions.Columns.Add("FrameHeight", frameHeight.GetType());
                dtOptions.Columns.Add("OutputFolder", outputFolder.GetType());
                dtOptions.Columns.Add("OutputQuality", outputQuality.GetType());
                dtOptions.Columns.Add("InfoStamp", infoStamp.GetType());
                dtOptions.Columns.Add("InfoStampDataTop1", infoStampDataTop1.GetType());
                dtOptions.Columns.Add("InfoStampDataTop2", infoStampDataTop2.GetType());
                dtOptions.Columns.Add("InfoStampDataTop3", infoStampDataTop3.GetType());
                dtOptions.Columns.Add("InfoStampDataTop4", infoStampDataTop4.GetType());
                dtOptions.Columns.Add("InfoStampDataTop5", infoStampDataTop5.GetType());
                dtOptions.Columns.Add("InfoStampDataBottom1", infoStampDataBottom1.GetType());
                dtOptions.Columns.Add("InfoStampDataBottom2", infoStampDataBottom2.GetType());
                dtOptions.Columns.Add("InfoStampDataBottom3", infoStampDataBottom3.GetType());
                dtOptions.Columns.Add("InfoStampDataBottom4", infoStampDataBottom4.GetType());
                dtOptions.Columns.Add("InfoStampDataBottom5", infoStampDataBottom5.GetType());
                dtOptions.Columns.Add("InfoStampRightJustifyTop", infoStampRightJustifyTop.GetType());
                dtOptions.Columns.Add("InfoStampRightJustifyBottom", infoStampRightJustifyBottom.GetType());

                // Create select data row and insert values
                drOptions = dtOptions.NewRow();
                drOptions["FrameWidth"] = frameWidth;
                drOptions["FrameHeight"] = frameHeight;
                drOptions["OutputFolder"] = outputFolder;
                drOptions["OutputQuality"] = outputQuality;
                drOptions["InfoStamp"] = infoStamp;
                drOptions["InfoStampDataTop1"] = infoStampDataTop1;
                drOptions["InfoStampDataTop2"] = infoStampDataTop2;
                drOptions["InfoStampDataTop3"] = infoStampDataTop3;
                drOptions["InfoStampDataTop4"] = infoStampDataTop4;
                drOptions["InfoStampDataTop5"] = infoStampDataTop5;
                drOptions["InfoStampDataBottom1"] = infoStampDataBottom1;
                drOptions["InfoStampDataBottom2"] = infoStampDataBottom2;
                drOptions["InfoStampDataBottom3"] = infoStampDataBottom3;
                drOptions["InfoStampDataBottom4"] = infoStampDataBottom4;
                drOptions["InfoStampDataBottom5"] = infoStampDataBottom5;
                drOptions["InfoStampRightJustifyTop"] = infoStampRightJustifyTop;
                drOptions["InfoStampRightJustifyBottom"] = infoStampRightJustifyBottom;

                dtOptions.Rows.Add(drOptions);

                dsOptions.Namespace = "FrameSize";
                dsOptions.DataSetName = "FrameSize";
                dsOptions.Tables.Add(dtOptions);

                outPath = fd.FileName;
                try
                {
                    dsOptions.WriteXml(outPath, XmlWriteMode.WriteSchema);
                }
                catch
                {
                    MessageBox.Show("Failed to create option file " + outPath, "FrameSize Error");
                    return;
                }

                // Update results textbox
                txtResults.Text = "Options Saved: " + Path.GetFileNameWithoutExtension(fd.FileName) + "\r\n" + txtResults.Text;
            }

        }

        /// <summary>
        /// Reads an options file and applies it only after every column has been read, so a file
        /// that fails part-way leaves the current settings unchanged. DTD processing is prohibited
        /// and no resolver is set, so the file cannot pull in external content. If the table has
        /// several rows, the values from the last row are used. The loaded settings are then
        /// written to the registry and the selection is refitted.
        /// </summary>
        private void loadOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataSet dsOptions;
            OpenFileDialog fd;
            string optionsFolder;
            DialogResult rtnval;

            int loadFrameWidth = 0;
            int loadFrameHeight = 0;
            string loadOutputFolder = "";
            int loadOutputQuality = 0;
            bool loadInfoStamp = false;
            string loadInfoStampDataTop1 = "";
            string loadInfoStampDataTop2 = "";
            string loadInfoStampDataTop3 = "";
            string loadInfoStampDataTop4 = "";
            string loadInfoStampDataTop5 = "";
            string loadInfoStampDataBottom1 = "";
            string loadInfoStampDataBottom2 = "";
            string loadInfoStampDataBottom3 = "";
            string loadInfoStampDataBottom4 = "";
            string loadInfoStampDataBottom5 = "";
            bool loadInfoStampRightJustifyTop = false;
            bool loadInfoStampRightJustifyBottom = false;

            optionsFolder = CreateOptionsFolder();

            dsOptions = new DataSet();
            fd = new OpenFileDialog();

            fd.AddExtension = true;
            fd.CheckPathExists = true;
            fd.DefaultExt = ".xml";
            fd.Filter = "XML Files (*.xml)|*.xml";
            fd.InitialDirectory = optionsFolder;
            fd.Title = "Load FrameSize Options";
            fd.Multiselect = false;

            rtnval = fd.ShowDialog();
            Thread.Sleep(500);
            if (rtnval == DialogResult.OK)
            {
                try
                {
                    XmlReaderSettings xmlSettings = new XmlReaderSettings();
                    xmlSettings.DtdProcessing = DtdProcessing.Prohibit;
                    xmlSettings.XmlResolver = null;
                    using (XmlReader xmlReader = XmlReader.Create(fd.FileName, xmlSettings))
                    {
                        dsOptions.ReadXml(xmlReader);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error reading XML options file " + fd.FileName + "\n\n" + ex.Message);
                    return;
                }

                try
                {
                    // A missing table or column throws here, and the catch reports it before any
                    // setting has been changed.
                    foreach (DataRow dr in dsOptions.Tables["Options"].Rows)
                    {
                        loadFrameWidth = Convert.ToInt32(dr["FrameWidth"]);
                        loadFrameHeight = Convert.ToInt32(dr["FrameHeight"]);
                        loadOutputFolder = Convert.ToString(dr["OutputFolder"]);
                        loadOutputQuality = Convert.ToInt32(dr["OutputQuality"]);
                        loadInfoStamp = Convert.ToBoolean(dr["InfoStamp"]);
                        loadInfoStampDataTop1 = Convert.ToString(dr["InfoStampDataTop1"]);
                        loadInfoStampDataTop2 = Convert.ToString(dr["InfoStampDataTop2"]);
                        loadInfoStampDataTop3 = Convert.ToString(dr["InfoStampDataTop3"]);
                        loadInfoStampDataTop4 = Convert.ToString(dr["InfoStampDataTop4"]);
                        loadInfoStampDataTop5 = Convert.ToString(dr["InfoStampDataTop5"]);
                        loadInfoStampDataBottom1 = Convert.ToString(dr["InfoStampDataBottom1"]);
                        loadInfoStampDataBottom2 = Convert.ToString(dr["InfoStampDataBottom2"]);
                        loadInfoStampDataBottom3 = Convert.ToString(dr["InfoStampDataBottom3"]);
                        loadInfoStampDataBottom4 = Convert.ToString(dr["InfoStampDataBottom4"]);
                        loadInfoStampDataBottom5 = Convert.ToString(dr["InfoStampDataBottom5"]);
                        loadInfoStampRightJustifyTop = Convert.ToBoolean(dr["InfoStampRightJustifyTop"]);
                        loadInfoStampRightJustifyBottom = Convert.ToBoolean(dr["InfoStampRightJustifyBottom"]);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error reading XML options file " + fd.FileName + "\n\n" + ex.Message);
                    return;
                }

                frameWidth = loadFrameWidth;
                frameHeight = loadFrameHeight;
                // frameRatio is recomputed here because the property setters do not recompute it.
                frameRatio = (decimal)frameWidth / frameHeight;
                outputFolder = loadOutputFolder;
                outputQuality = loadOutputQuality;
                infoStamp = loadInfoStamp;
                infoStampDataTop1 = loadInfoStampDataTop1;
                infoStampDataTop2 = loadInfoStampDataTop2;
                infoStampDataTop3 = loadInfoStampDataTop3;
                infoStampDataTop4 = loadInfoStampDataTop4;
                infoStampDataTop5 = loadInfoStampDataTop5;
                infoStampDataBottom1 = loadInfoStampDataBottom1;
                infoStampDataBottom2 = loadInfoStampDataBottom2;
                infoStampDataBottom3 = loadInfoStampDataBottom3;
                infoStampDataBottom4 = loadInfoStampDataBottom4;
                infoStampDataBottom5 = loadInfoStampDataBottom5;
                infoStampRightJustifyTop = loadInfoStampRightJustifyTop;
                infoStampRightJustifyBottom = loadInfoStampRightJustifyBottom;

                // Saving to the registry makes the loaded settings the ones used at the next
                // start-up.
                WriteOptionsToRegistry();
                InitialisePictureBox();

                txtResults.Text = "Options Loaded: " + Path.GetFileNameWithoutExtension(fd.FileName) + "\r\n" + txtResults.Text;
            }
        }

        /// <summary>
        /// Each menu command forwards to its button, so each action has a single implementation,
        /// and the Enabled check follows the button's state.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (btnSave.Enabled)
            {
                btnSave.PerformClick();
            }
        }

        private void skipToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (btnSkip.Enabled)
            {
                btnSkip.PerformClick();
            }
        }

        private void rotateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (btnRotate.Enabled)
            {
                btnRotate.PerformClick();
            }
        }

        /// <summary>
        /// These handlers keep each menu item's Enabled state and text in step with its button, so
        /// other code only needs to change the buttons.
        /// </summary>
        private void btnRotate_EnabledChanged(object sender, EventArgs e)
        {
            rotateToolStripMenuItem.Enabled = btnRotate.Enabled;
        }

        private void btnSave_EnabledChanged(object sender, EventArgs e)
        {
            saveToolStripMenuItem.Enabled = btnSave.Enabled;
        }

        private void btnSkip_EnabledChanged(object sender, EventArgs e)
        {
            skipToolStripMenuItem.Enabled = btnSkip.Enabled;
        }

        private void backToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (btnBack.Enabled)
            {
                btnBack.PerformClick();
            }
        }

        private void btnBack_EnabledChanged(object sender, EventArgs e)
        {
            backToolStripMenuItem.Enabled = btnBack.Enabled;
        }

        private void btnSave_TextChanged(object sender, EventArgs e)
        {
            saveToolStripMenuItem.Text = btnSave.Text;
        }

        private void btnSkip_TextChanged(object sender, EventArgs e)
        {
            skipToolStripMenuItem.Text = btnSkip.Text;
        }

        private void btnBack_TextChanged(object sender, EventArgs e)
        {
            backToolStripMenuItem.Text = btnBack.Text;
        }

        private void btnRotate_TextChanged(object sender, EventArgs e)
        {
            rotateToolStripMenuItem.Text = btnRotate.Text;
        }

        private void btnClose_TextChanged(object sender, EventArgs e)
        {
            closeToolStripMenuItem.Text = btnClose.Text;
        }

        private void btnClose_EnabledChanged(object sender, EventArgs e)
        {
            closeToolStripMenuItem.Enabled = btnClose.Enabled;
        }

        private void toolsToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            drawFrameInIdle = true;
        }
        /// <summary>
        /// Opening a menu repaints the picture to erase the frame drawn on the screen, which would
        /// otherwise appear over the drop-down.
        /// </summary>
        private void fileToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            pbPhoto.Refresh();
        }

        private void editToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            pbPhoto.Refresh();
        }

        private void toolsToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            pbPhoto.Refresh();
        }

        private void helpToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            pbPhoto.Refresh();
        }

        private void licenseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.frame-tools.example/license");
        }

        /// <summary>
        /// Standard disposal: the component container is disposed, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. pbPhoto uses Zoom size mode, whose centred, ratio-preserving display
        /// is what InitialisePictureBox's maths reproduces. It is anchored on all sides, so its
        /// size follows the form and triggers a refit through SizeChanged.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain));
            this.pbPhoto = new PictureBox();
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.openSequentiallyToolStripMenuItem = new ToolStripMenuItem();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.skipToolStripMenuItem = new ToolStripMenuItem();
            this.backToolStripMenuItem = new ToolStripMenuItem();
            this.closeToolStripMenuItem = new ToolStripMenuItem();
            this.separator1ToolStripMenuItem = new ToolStripSeparator();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.rotateToolStripMenuItem = new ToolStripMenuItem();
            this.toolsToolStripMenuItem = new ToolStripMenuItem();
            this.loadOptionsToolStripMenuItem = new ToolStripMenuItem();
            this.saveOptionsToolStripMenuItem = new ToolStripMenuItem();
            this.separator2ToolStripMenuItem = new ToolStripSeparator();
            this.optionsToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.contentsToolStripMenuItem = new ToolStripMenuItem();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.btnSave = new Button();
            this.txtResults = new TextBox();
            this.btnClose = new Button();
            this.btnSkip = new Button();
            this.btnRotate = new Button();
            this.btnBack = new Button();
            this.licenseToolStripMenuItem = new ToolStripMenuItem();
            ((ISupportInitialize)(this.pbPhoto)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbPhoto
            // 
            this.pbPhoto.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pbPhoto.Location = new Point(13, 27);
            this.pbPhoto.Name = "pbPhoto";
            this.pbPhoto.Size = new Size(984, 540);
            this.pbPhoto.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbPhoto.TabIndex = 0;
            this.pbPhoto.TabStop = false;
            this.pbPhoto.MouseLeave += new EventHandler(this.pbPhoto_MouseLeave);
            this.pbPhoto.Click += new EventHandler(this.pbPhoto_Click);
            this.pbPhoto.MouseDown += new MouseEventHandler(this.pbPhoto_MouseDown);
            this.pbPhoto.MouseMove += new MouseEventHandler(this.pbPhoto_MouseMove);
            this.pbPhoto.Paint += new PaintEventHandler(this.pbPhoto_Paint);
            this.pbPhoto.MouseUp += new MouseEventHandler(this.pbPhoto_MouseUp);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(1009, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.openToolStripMenuItem,
            this.openSequentiallyToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.skipToolStripMenuItem,
            this.backToolStripMenuItem,
            this.closeToolStripMenuItem,
            this.separator1ToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            this.fileToolStripMenuItem.DropDownClosed += new EventHandler(this.fileToolStripMenuItem_DropDownClosed);
            this.fileToolStripMenuItem.DropDownOpened += new EventHandler(this.fileToolStripMenuItem_DropDownOpened);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.O)));
            this.openToolStripMenuItem.Size = new Size(201, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new EventHandler(this.openToolStripMenuItem_Click);
            // 
            // openSequentiallyToolStripMenuItem
            // 
            this.openSequentiallyToolStripMenuItem.Name = "openSequentiallyToolStripMenuItem";
            this.openSequentiallyToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.Q)));
            this.openSequentiallyToolStripMenuItem.Size = new Size(201, 22);
            this.openSequentiallyToolStripMenuItem.Text = "Open Se&quentially";
            this.openSequentiallyToolStripMenuItem.Click += new EventHandler(this.openSequentiallyToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new Size(201, 22);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // skipToolStripMenuItem
            // 
            this.skipToolStripMenuItem.Name = "skipToolStripMenuItem";
            this.skipToolStripMenuItem.Size = new Size(201, 22);
            this.skipToolStripMenuItem.Text = "S&kip";
            this.skipToolStripMenuItem.Click += new EventHandler(this.skipToolStripMenuItem_Click);
            // 
            // backToolStripMenuItem
            // 
            this.backToolStripMenuItem.Name = "backToolStripMenuItem";
            this.backToolStripMenuItem.Size = new Size(201, 22);
            this.backToolStripMenuItem.Text = "&Back";
            this.backToolStripMenuItem.Click += new EventHandler(this.backToolStripMenuItem_Click);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new Size(201, 22);
            this.closeToolStripMenuItem.Text = "&Close";
            this.closeToolStripMenuItem.Click += new EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // separator1ToolStripMenuItem
            // 
            this.separator1ToolStripMenuItem.Name = "separator1ToolStripMenuItem";
            this.separator1ToolStripMenuItem.Size = new Size(198, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new Size(201, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.rotateToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new Size(37, 20);
            this.editToolStripMenuItem.Text = "&Edit";
            this.editToolStripMenuItem.DropDownClosed += new EventHandler(this.editToolStripMenuItem_DropDownClosed);
            this.editToolStripMenuItem.DropDownOpened += new EventHandler(this.editToolStripMenuItem_DropDownOpened);
            // 
            // rotateToolStripMenuItem
            // 
            this.rotateToolStripMenuItem.Name = "rotateToolStripMenuItem";
            this.rotateToolStripMenuItem.Size = new Size(107, 22);
            this.rotateToolStripMenuItem.Text = "&Rotate";
            this.rotateToolStripMenuItem.Click += new EventHandler(this.rotateToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.loadOptionsToolStripMenuItem,
            this.saveOptionsToolStripMenuItem,
            this.separator2ToolStripMenuItem,
            this.optionsToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new Size(44, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            this.toolsToolStripMenuItem.DropDownClosed += new EventHandler(this.toolsToolStripMenuItem_DropDownClosed);
            this.toolsToolStripMenuItem.DropDownOpened += new EventHandler(this.toolsToolStripMenuItem_DropDownOpened);
            // 
            // loadOptionsToolStripMenuItem
            // 
            this.loadOptionsToolStripMenuItem.Name = "loadOptionsToolStripMenuItem";
            this.loadOptionsToolStripMenuItem.Size = new Size(138, 22);
            this.loadOptionsToolStripMenuItem.Text = "&Load Options";
            this.loadOptionsToolStripMenuItem.Click += new EventHandler(this.loadOptionsToolStripMenuItem_Click);
            // 
            // saveOptionsToolStripMenuItem
            // 
            this.saveOptionsToolStripMenuItem.Name = "saveOptionsToolStripMenuItem";
            this.saveOptionsToolStripMenuItem.Size = new Size(138, 22);
            this.saveOptionsToolStripMenuItem.Text = "&Save Options";
            this.saveOptionsToolStripMenuItem.Click += new EventHandler(this.saveOptionsToolStripMenuItem_Click);
            // 
            // separator2ToolStripMenuItem
            // 
            this.separator2ToolStripMenuItem.Name = "separator2ToolStripMenuItem";
            this.separator2ToolStripMenuItem.Size = new Size(135, 6);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new Size(138, 22);
            this.optionsToolStripMenuItem.Text = "Options";
            this.optionsToolStripMenuItem.Click += new EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.licenseToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new Size(40, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            this.helpToolStripMenuItem.DropDownClosed += new EventHandler(this.helpToolStripMenuItem_DropDownClosed);
            this.helpToolStripMenuItem.DropDownOpened += new EventHandler(this.helpToolStripMenuItem_DropDownOpened);
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.Size = new Size(155, 22);
            this.contentsToolStripMenuItem.Text = "&Contents";
            this.contentsToolStripMenuItem.Click += new EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new Size(155, 22);
            this.aboutToolStripMenuItem.Text = "&About FrameSize";
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnSave.Location = new Point(328, 586);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(99, 29);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnSave.EnabledChanged += new EventHandler(this.btnSave_EnabledChanged);
            this.btnSave.TextChanged += new EventHandler(this.btnSave_TextChanged);
            // 
            // txtResults
            // 
            this.txtResults.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txtResults.Location = new Point(12, 634);
            this.txtResults.Multiline = true;
            this.txtResults.Name = "txtResults";
            this.txtResults.ReadOnly = true;
            this.txtResults.ScrollBars = ScrollBars.Vertical;
            this.txtResults.Size = new Size(985, 53);
            this.txtResults.TabIndex = 3;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnClose.Location = new Point(13, 586);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(99, 29);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.btnClose.EnabledChanged += new EventHandler(this.btnClose_EnabledChanged);
            this.btnClose.TextChanged += new EventHandler(this.btnClose_TextChanged);
            // 
            // btnSkip
            // 
            this.btnSkip.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnSkip.Location = new Point(223, 586);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new Size(99, 29);
            this.btnSkip.TabIndex = 5;
            this.btnSkip.Text = "S&kip";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new EventHandler(this.btnSkip_Click);
            this.btnSkip.EnabledChanged += new EventHandler(this.btnSkip_EnabledChanged);
            this.btnSkip.TextChanged += new EventHandler(this.btnSkip_TextChanged);
            // 
            // btnRotate
            // 
            this.btnRotate.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnRotate.Location = new Point(898, 586);
            this.btnRotate.Name = "btnRotate";
            this.btnRotate.Size = new Size(99, 29);
            this.btnRotate.TabIndex = 6;
            this.btnRotate.Text = "&Rotate";
            this.btnRotate.UseVisualStyleBackColor = true;
            this.btnRotate.Click += new EventHandler(this.btnRotate_Click);
            this.btnRotate.EnabledChanged += new EventHandler(this.btnRotate_EnabledChanged);
            this.btnRotate.TextChanged += new EventHandler(this.btnRotate_TextChanged);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnBack.Location = new Point(118, 586);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(99, 29);
            this.btnBack.TabIndex = 7;
            this.btnBack.Text = "&Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            this.btnBack.EnabledChanged += new EventHandler(this.btnBack_EnabledChanged);
            this.btnBack.TextChanged += new EventHandler(this.btnBack_TextChanged);
            // 
            // licenseToolStripMenuItem
            // 
            this.licenseToolStripMenuItem.Name = "licenseToolStripMenuItem";
            this.licenseToolStripMenuItem.Size = new Size(155, 22);
            this.licenseToolStripMenuItem.Text = "&License";
            this.licenseToolStripMenuItem.Click += new EventHandler(this.licenseToolStripMenuItem_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1009, 699);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnRotate);
            this.Controls.Add(this.btnSkip);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.txtResults);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.pbPhoto);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "FrameSize";
            this.Deactivate += new EventHandler(this.frmMain_Deactivate);
            this.SizeChanged += new EventHandler(this.frmMain_SizeChanged);
            this.Activated += new EventHandler(this.frmMain_Activated);
            this.LocationChanged += new EventHandler(this.frmMain_LocationChanged);
            ((ISupportInitialize)(this.pbPhoto)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
