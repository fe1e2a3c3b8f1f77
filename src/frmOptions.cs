/*
 * Edits the frame-size options held on the owning main window. On load it copies the owner's
 * width, height, output folder, quality and info-stamp settings into the controls. OK validates
 * them and writes them back. Every handler reaches the owner by casting Owner to frmMain, so the
 * dialog must be shown with a frmMain as its owner. Any failed check shows a message and returns
 * before the first write, so the owner is left untouched; a successful OK stores every value,
 * calls the owner's registry write and closes, while Cancel just closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace FrameSize
{
    /// <summary>
    /// Option dialog whose values live on the owner rather than in this form: nothing here keeps
    /// state between showings beyond the control contents.
    /// </summary>
    public class frmOptions : Form
    {
        // Visual element declarations
        private System.Windows.Forms.TextBox txtWidth;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.TextBox txtHeight;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Label lblOutputFolder;
        private System.Windows.Forms.TextBox txtOutputFolder;
        private System.Windows.Forms.Button btnChooseFolder;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Slider range is set in InitializeComponent to Minimum 3 and the default Maximum of 10,
        /// and its integer value is stored on the owner as the output quality.
        /// </summary>
        private System.Windows.Forms.TrackBar trkQuality;
        private System.Windows.Forms.Label lblQuality;
        private System.Windows.Forms.Label lblMin;
        private System.Windows.Forms.Label lblMax;
        private System.Windows.Forms.CheckBox chkInfoStamp;
        /// <summary>
        /// Top row of five info-stamp slots; the text of each slot's selected entry is what gets
        /// stored on the owner.
        /// </summary>
        private System.Windows.Forms.ComboBox cboInfoStampDataTop1;
        private System.Windows.Forms.ComboBox cboInfoStampDataTop2;
        private System.Windows.Forms.ComboBox cboInfoStampDataTop3;
        private System.Windows.Forms.Label lblInfoStampTop;
        private System.Windows.Forms.Label lblInfoStampBottom;
        /// <summary>
        /// Bottom row of five info-stamp slots, filled and stored the same way as the top row.
        /// </summary>
        private System.Windows.Forms.ComboBox cboInfoStampDataBottom1;
        private System.Windows.Forms.ComboBox cboInfoStampDataBottom2;
        private System.Windows.Forms.ComboBox cboInfoStampDataBottom3;
        private System.Windows.Forms.ComboBox cboInfoStampDataTop4;
        private System.Windows.Forms.ComboBox cboInfoStampDataBottom4;
        private System.Windows.Forms.ComboBox cboInfoStampDataTop5;
        private System.Windows.Forms.ComboBox cboInfoStampDataBottom5;
        private System.Windows.Forms.CheckBox chkRightJustifyTop;
        private System.Windows.Forms.CheckBox chkRightJustifyBottom;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Only builds the controls; the owner's values are read in the Load handler, so Owner has
        /// to be set before the form loads.
        /// </summary>
        public frmOptions()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Fills the ten slot lists, copies the owner's settings into the controls, then calls the
        /// checkbox handler directly. Setting Checked to the value it already has raises no
        /// CheckedChanged, so without that call an unchecked stamp would leave the slots enabled.
        /// </summary>
        private void frmOptions_Load(object sender, EventArgs e)
        {
            // Clearing first discards the designer's item lists, so after load every slot, Bottom5
            // included, holds the blank entry followed by the eight infoStampTypes values in this
            // order; the blank entry is how a slot shows nothing.
            cboInfoStampDataTop1.Items.Clear();
            cboInfoStampDataTop1.Items.AddRange(new object[] { "", 
                    infoStampTypes.dateTaken, 
                    infoStampTypes.timeTaken, 
                    infoStampTypes.fileName,
                    infoStampTypes.pictureTitle,
                    infoStampTypes.pictureSubject,
                    infoStampTypes.pictureAuthor,
                    infoStampTypes.cameraMake, 
                    infoStampTypes.cameraModel });

            cboInfoStampDataTop2.Items.Clear();
            cboInfoStampDataTop2.Items.AddRange(new object[] { "", 
                    infoStampTypes.dateTaken, 
                    infoStampTypes.timeTaken, 
                    infoStampTypes.fileName,
                    infoStampTypes.pictureTitle,
                    infoStampTypes.pictureSubject,
                    infoStampTypes.pictureAuthor,
                    infoStampTypes.cameraMake, 
                    infoStampTypes.cameraModel });

            cboInfoStampDataTop3.Items.Clear();
            cboInfoStampDataTop3.Items.AddRange(new object[] { "", 
                    infoStampTypes.dateTaken, 
                    infoStampTypes.timeTaken, 
                    infoStampTypes.fileName,
                    infoStampTypes.pictureTitle,
                    infoStampTypes.pictureSubject,
                    infoStampTypes.pictureAuthor,
                    infoStampTypes.cameraMake, 
                    infoStampTypes.cameraModel });

            cboInfoStampDataTop4.Items.Clear();
            cboInfoStampDataTop4.Items.AddRange(new object[] { "", 
                    infoStampTypes.dateTaken, 
                    infoStampTypes.timeTaken, 
                    infoStampTypes.fileName,
                    infoStampTypes.pictureTitle,
                    infoStampTypes.pictureSubject,
                    infoStampTypes.pictureAuthor,
                    infoStampTypes.cameraMake, 
                    infoStampTypes.cameraModel });

            cboInfoStampDataTop5.Items.Clear();
            cboInfoStampDataTop5.Items.AddRange(new object[] { "", 
                    infoStampTypes.dateTaken, 
                    infoStampTypes.timeTaken, 
                    infoStampTypes.fileName,
                    infoStampTypes.pictureTitle,
                    infoStampTypes.pictureSubject,
                    infoStampTypes.pictureAuthor,
                    infoStampTypes.cameraMake, 
                    infoStampTypes.cameraModel });

            cboInfoStampDataBottom1.Items.Clear();
            cboInfoStampDataBottom1.Items.AddRange(new object[] { "", 
                    infoStampTypes.dateTaken, 
                    infoStampTypes.timeTaken, 
                    infoStampTypes.fileName,
                    infoStampTypes.pictureTitle,
                    infoStampTypes.pictureSubject,
                    infoStampTypes.pictureAuthor,
                    infoStampTypes.cameraMake, 
                    infoStampTypes.cameraModel });

            cboInfoStampDataBottom2.Items.Clear();
            cboInfoStampDataBottom2.Items.AddRange(new object[] { "", 
                    infoStampTypes.dateTaken, 
                    infoStampTypes.timeTaken, 
                    infoStampTypes.fileName,
                    infoStampTypes.pictureTitle,
                    infoStampTypes.pictureSubject,
                    infoStampTypes.pictureAuthor,
                    infoStampTypes.cameraMake, 
                    infoStampTypes.cameraModel });

            cboInfoStampDataBottom3.Items.Clear();
            cboInfoStampDataBottom3.Items.AddRange(new object[] { "", 
                    infoStampTypes.dateTaken, 
                    infoStampTypes.timeTaken, 
                    infoStampTypes.fileName,
                    infoStampTypes.pictureTitle,
                    infoStampTypes.pictureSubject,
                    infoStampTypes.pictureAuthor,
                    infoStampTypes.cameraMake, 
                    infoStampTypes.cameraModel });

            cboInfoStampDataBottom4.Items.Clear();
            cboInfoStampDataBottom4.Items.AddRange(new object[] { "", 
                    infoStampTypes.dateTaken, 
                    infoStampTypes.timeTaken, 
                    infoStampTypes.fileName,
                    infoStampTypes.pictureTitle,
                    infoStampTypes.pictureSubject,
                    infoStampTypes.pictureAuthor,
                    infoStampTypes.cameraMake, 
                    infoStampTypes.cameraModel });

            cboInfoStampDataBottom5.Items.Clear();
            cboInfoStampDataBottom5.Items.AddRange(new object[] { "", 
                    infoStampTypes.dateTaken, 
                    infoStampTypes.timeTaken, 
                    infoStampTypes.fileName,
                    infoStampTypes.pictureTitle,
                    infoStampTypes.pictureSubject,
                    infoStampTypes.pictureAuthor,
                    infoStampTypes.cameraMake, 
                    infoStampTypes.cameraModel });

            // Each read below casts Owner to frmMain: a null Owner throws NullReferenceException
            // and an owner of another type throws InvalidCastException.
            this.txtHeight.Text = ((frmMain)this.Owner).frameHeight.ToString();
            this.txtWidth.Text = ((frmMain)this.Owner).frameWidth.ToString();
            this.txtOutputFolder.Text = ((frmMain)this.Owner).outputFolder;
            // TrackBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, so a
            // stored quality below 3 or above 10 makes the load fail here.
            this.trkQuality.Value = ((frmMain)this.Owner).outputQuality;
            this.chkInfoStamp.Checked = ((frmMain)this.Owner).infoStamp;
            this.chkRightJustifyTop.Checked = ((frmMain)this.Owner).infoStampRightJustifyTop;
            this.chkRightJustifyBottom.Checked = ((frmMain)this.Owner).infoStampRightJustifyBottom;
            // An entry is selected only when the owner's stored value equals one of the listed
            // items, so a value such as a label no longer in the list does not pick a slot.
            this.cboInfoStampDataTop1.SelectedItem = ((frmMain)this.Owner).infoStampDataTop1;
            this.cboInfoStampDataTop2.SelectedItem = ((frmMain)this.Owner).infoStampDataTop2;
            this.cboInfoStampDataTop3.SelectedItem = ((frmMain)this.Owner).infoStampDataTop3;
            this.cboInfoStampDataTop4.SelectedItem = ((frmMain)this.Owner).infoStampDataTop4;
            this.cboInfoStampDataTop5.SelectedItem = ((frmMain)this.Owner).infoStampDataTop5;
            this.cboInfoStampDataBottom1.SelectedItem = ((frmMain)this.Owner).infoStampDataBottom1;
            this.cboInfoStampDataBottom2.SelectedItem = ((frmMain)this.Owner).infoStampDataBottom2;
            this.cboInfoStampDataBottom3.SelectedItem = ((frmMain)this.Owner).infoStampDataBottom3;
            this.cboInfoStampDataBottom4.SelectedItem = ((frmMain)this.Owner).infoStampDataBottom4;
            this.cboInfoStampDataBottom5.SelectedItem = ((frmMain)this.Owner).infoStampDataBottom5;

            // Set the fields to reflect the info stamp checkbox
            chkInfoStamp_CheckedChanged(this.chkInfoStamp, null);
        }

        /// <summary>
        /// Lets the user pick the output folder with the standard folder browser, parented to this
        /// dialog.
        /// </summary>
        private void btnChooseFolder_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog objFolderBrowserDialog = new FolderBrowserDialog();

            DialogResult objDialogResult = objFolderBrowserDialog.ShowDialog(this);
            // Only an OK result overwrites the text box; cancelling the browser keeps whatever
            // path was typed.
            if (objDialogResult == DialogResult.OK)
            {
                txtOutputFolder.Text = objFolderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Validates width, height and folder in that order, stopping at the first failure, and
        /// only then writes every option to the owner. frameRatio is recomputed from the two text
        /// boxes as decimals, e.g. 800 and 600 give 1.3333333333333333333333333333; both were just
        /// checked to be positive integers, so the division cannot be by zero.
        /// WriteOptionsToRegistry runs after all owner fields are set, so it persists the new
        /// values.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // Becomes true only when the default folder is created below, which is the one way a
            // missing folder can pass.
            bool myFolderCreated = false;
            int width;
            int height;
            int quality;
            try
            {
                // Validate the numeric frame width input
                width = Convert.ToInt32(this.txtWidth.Text);

                // Convert.ToInt32 accepts a sign, so "-5" parses and is rejected here together
                // with 0.
                if (width <= 0)
                {
                    MessageBox.Show("The Frame Width field must be greater than 0 pixels");
                    return;
                }
            }
            catch
            {
                // Reached for text that does not parse, such as an empty box or "12px"
                // (FormatException), or a number beyond Int32, such as "3000000000"
                // (OverflowException).
                MessageBox.Show("The Frame Width field must be a numeric value in pixels", "FrameSize Error");
                return;
            }
            try
            {
                // Validate the numeric frame height input
                height = Convert.ToInt32(this.txtHeight.Text);

                // Same rules as the width: zero and negative heights are refused.
                if (height <= 0)
                {
                    MessageBox.Show("The Frame Height field must be greater than 0 pixels");
                    return;
                }
            }
            catch
            {
                // Covers the same parse and overflow failures as the width check.
                MessageBox.Show("The Frame Height field must be a numeric value in pixels", "FrameSize Error");
                return;
            }
            try
            {
                // Validate the numeric output quality slider bar input
                quality = Convert.ToInt32(this.trkQuality.Value);
            }
            catch
            {
                MessageBox.Show("The output quality slider bar must be between Min (0) and Max (10)", "FrameSize Error");
                return;
            }

            // A missing folder is refused unless it is exactly the default folder under the user's
            // documents.
            if (System.IO.Directory.Exists(this.txtOutputFolder.Text) == false)  // Handle non-existant folders
            {
                // Plain string equality: a trailing separator or different letter case makes the
                // typed path miss the default and fall through to the error.
                if (this.txtOutputFolder.Text == Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "My FrameSize Pictures"))
                {
                    // Create the output folder
                    try
                    {
                        System.IO.Directory.CreateDirectory(this.txtOutputFolder.Text);
                        // Set only after CreateDirectory returns; any exception is swallowed,
                        // which leaves the flag false so the user sees the same missing-folder
                        // message.
                        myFolderCreated = true;
                    }
                    catch
                    {
                    }
                }
                // Any missing folder other than a freshly created default ends the OK here with no
                // owner fields changed.
                if (myFolderCreated == false)
                {

                    MessageBox.Show("Output folder does not exist", "FrameSize Error");
                    return;
                }
            }
            // Every check has passed, so the values go to the main window
            ((frmMain)this.Owner).frameWidth = width;
            ((frmMain)this.Owner).frameHeight = height;
            ((frmMain)this.Owner).outputQuality = quality;
            ((frmMain)this.Owner).infoStamp = chkInfoStamp.Checked;

            ((frmMain)this.Owner).infoStampDataTop1 = cboInfoStampDataTop1.Text;
            ((frmMain)this.Owner).infoStampDataTop2 = cboInfoStampDataTop2.Text;
            ((frmMain)this.Owner).infoStampDataTop3 = cboInfoStampDataTop3.Text;
            ((frmMain)this.Owner).infoStampDataTop4 = cboInfoStampDataTop4.Text;
            ((frmMain)this.Owner).infoStampDataTop5 = cboInfoStampDataTop5.Text;
            ((frmMain)this.Owner).infoStampRightJustifyTop = chkRightJustifyTop.Checked;

            ((frmMain)this.Owner).infoStampDataBottom1 = cboInfoStampDataBottom1.Text;
            ((frmMain)this.Owner).infoStampDataBottom2 = cboInfoStampDataBottom2.Text;
            ((frmMain)this.Owner).infoStampDataBottom3 = cboInfoStampDataBottom3.Text;
            ((frmMain)this.Owner).infoStampDataBottom4 = cboInfoStampDataBottom4.Text;
            ((frmMain)this.Owner).infoStampDataBottom5 = cboInfoStampDataBottom5.Text;
            ((frmMain)this.Owner).infoStampRightJustifyBottom = chkRightJustifyBottom.Checked;

            ((frmMain)this.Owner).frameRatio = Convert.ToDecimal(this.txtWidth.Text) / Convert.ToDecimal(this.txtHeight.Text);
            ((frmMain)this.Owner).outputFolder = this.txtOutputFolder.Text;
            // Write option variables to the registry
            ((frmMain)this.Owner).WriteOptionsToRegistry();
            // All clear - close the options dialog
            this.Close();
        }

        /// <summary>
        /// Leaves every owner field as it was. The button is also the form's CancelButton, so Esc
        /// takes this path.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Close the options dialog without applying any changes
            this.Close();
        }

        /// <summary>
        /// Enables or disables both slot rows, both justify boxes and the two row labels together
        /// from the checkbox state. sender and e are never read, so Load can call it with null
        /// arguments.
        /// </summary>
        private void chkInfoStamp_CheckedChanged(object sender, System.EventArgs e)
        {
            // Set info stamp related field enable state to reflect checkbox
            if (chkInfoStamp.Checked == true)
            {
                // Checked: the ten slots, two justify boxes and two row labels all become usable.
                cboInfoStampDataTop1.Enabled = true;
                cboInfoStampDataTop2.Enabled = true;
                cboInfoStampDataTop3.Enabled = true;
                cboInfoStampDataTop4.Enabled = true;
                cboInfoStampDataTop5.Enabled = true;

                cboInfoStampDataBottom1.Enabled = true;
                cboInfoStampDataBottom2.Enabled = true;
                cboInfoStampDataBottom3.Enabled = true;
                cboInfoStampDataBottom4.Enabled = true;
                cboInfoStampDataBottom5.Enabled = true;

                chkRightJustifyTop.Enabled = true;
                chkRightJustifyBottom.Enabled = true;


                lblInfoStampTop.Enabled = true;
                lblInfoStampBottom.Enabled = true;
            }
            else
            {
                // Unchecked: the same controls are disabled but keep their selections, and OK
                // still stores them on the owner.
                cboInfoStampDataTop1.Enabled = false;
                cboInfoStampDataTop2.Enabled = false;
                cboInfoStampDataTop3.Enabled = false;
                cboInfoStampDataTop4.Enabled = false;
                cboInfoStampDataTop5.Enabled = false;

                cboInfoStampDataBottom1.Enabled = false;
                cboInfoStampDataBottom2.Enabled = false;
                cboInfoStampDataBottom3.Enabled = false;
                cboInfoStampDataBottom4.Enabled = false;
                cboInfoStampDataBottom5.Enabled = false;

                chkRightJustifyTop.Enabled = false;
                chkRightJustifyBottom.Enabled = false;

                lblInfoStampTop.Enabled = false;
                lblInfoStampBottom.Enabled = false;
            }

        }
        /// <summary>
        /// Standard form cleanup: the components container is disposed only on an explicit dispose
        /// and only when it exists, then the base form releases the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Cleanup consumed resources
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places every control and wires the OK, Cancel, browse, checkbox and Load
        /// handlers. The slot item lists set here are replaced when the form loads. OK and Cancel
        /// are the form's AcceptButton and CancelButton, so Enter and Esc reach them. With
        /// ControlBox off there is no title-bar close button, so those buttons are the ways out.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtWidth = new System.Windows.Forms.TextBox();
            this.lblWidth = new System.Windows.Forms.Label();
            this.lblHeight = new System.Windows.Forms.Label();
            this.txtHeight = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblOutputFolder = new System.Windows.Forms.Label();
            this.txtOutputFolder = new System.Windows.Forms.TextBox();
            this.btnChooseFolder = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.trkQuality = new System.Windows.Forms.TrackBar();
            this.lblQuality = new System.Windows.Forms.Label();
            this.lblMin = new System.Windows.Forms.Label();
            this.lblMax = new System.Windows.Forms.Label();
            this.chkInfoStamp = new System.Windows.Forms.CheckBox();
            this.cboInfoStampDataTop1 = new System.Windows.Forms.ComboBox();
            this.cboInfoStampDataTop2 = new System.Windows.Forms.ComboBox();
            this.cboInfoStampDataTop3 = new System.Windows.Forms.ComboBox();
            this.lblInfoStampTop = new System.Windows.Forms.Label();
            this.lblInfoStampBottom = new System.Windows.Forms.Label();
            this.cboInfoStampDataBottom1 = new System.Windows.Forms.ComboBox();
            this.cboInfoStampDataBottom2 = new System.Windows.Forms.ComboBox();
            this.cboInfoStampDataBottom3 = new System.Windows.Forms.ComboBox();
            this.cboInfoStampDataTop4 = new System.Windows.Forms.ComboBox();
            this.cboInfoStampDataBottom4 = new System.Windows.Forms.ComboBox();
            this.cboInfoStampDataTop5 = new System.Windows.Forms.ComboBox();
            this.cboInfoStampDataBottom5 = new System.Windows.Forms.ComboBox();
            this.chkRightJustifyTop = new System.Windows.Forms.CheckBox();
            this.chkRightJustifyBottom = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.trkQuality)).BeginInit();
            this.SuspendLayout();
            // 
            // txtWidth
            // 
            this.txtWidth.Location = new System.Drawing.Point(89, 46);
            this.txtWidth.Name = "txtWidth";
            this.txtWidth.Size = new System.Drawing.Size(70, 20);
            this.txtWidth.TabIndex = 0;
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(12, 49);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(67, 13);
            this.lblWidth.TabIndex = 1;
            this.lblWidth.Text = "Frame Width";
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(171, 53);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(70, 13);
            this.lblHeight.TabIndex = 3;
            this.lblHeight.Text = "Frame Height";
            // 
            // txtHeight
            // 
            this.txtHeight.Location = new System.Drawing.Point(247, 46);
            this.txtHeight.Name = "txtHeight";
            this.txtHeight.Size = new System.Drawing.Size(70, 20);
            this.txtHeight.TabIndex = 2;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(604, 248);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(85, 24);
            this.btnOk.TabIndex = 28;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblOutputFolder
            // 
            this.lblOutputFolder.AutoSize = true;
            this.lblOutputFolder.Location = new System.Drawing.Point(12, 75);
            this.lblOutputFolder.Name = "lblOutputFolder";
            this.lblOutputFolder.Size = new System.Drawing.Size(71, 13);
            this.lblOutputFolder.TabIndex = 7;
            this.lblOutputFolder.Text = "Output Folder";
            // 
            // txtOutputFolder
            // 
            this.txtOutputFolder.Location = new System.Drawing.Point(89, 72);
            this.txtOutputFolder.Name = "txtOutputFolder";
            this.txtOutputFolder.Size = new System.Drawing.Size(569, 20);
            this.txtOutputFolder.TabIndex = 6;
            // 
            // btnChooseFolder
            // 
            this.btnChooseFolder.Location = new System.Drawing.Point(664, 72);
            this.btnChooseFolder.Name = "btnChooseFolder";
            this.btnChooseFolder.Size = new System.Drawing.Size(25, 20);
            this.btnChooseFolder.TabIndex = 8;
            this.btnChooseFolder.Text = "...";
            this.btnChooseFolder.UseVisualStyleBackColor = true;
            this.btnChooseFolder.Click += new System.EventHandler(this.btnChooseFolder_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(513, 248);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 24);
            this.btnCancel.TabIndex = 27;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // trkQuality
            // 
            this.trkQuality.LargeChange = 1;
            this.trkQuality.Location = new System.Drawing.Point(89, 98);
            this.trkQuality.Minimum = 3;
            this.trkQuality.Name = "trkQuality";
            this.trkQuality.Size = new System.Drawing.Size(566, 45);
            this.trkQuality.TabIndex = 10;
            this.trkQuality.Value = 10;
            // 
            // lblQuality
            // 
            this.lblQuality.AutoSize = true;
            this.lblQuality.Location = new System.Drawing.Point(12, 107);
            this.lblQuality.Name = "lblQuality";
            this.lblQuality.Size = new System.Drawing.Size(74, 13);
            this.lblQuality.TabIndex = 11;
            this.lblQuality.Text = "Output Quality";
            // 
            // lblMin
            // 
            this.lblMin.AutoSize = true;
            this.lblMin.Location = new System.Drawing.Point(91, 131);
            this.lblMin.Name = "lblMin";
            this.lblMin.Size = new System.Drawing.Size(24, 13);
            this.lblMin.TabIndex = 12;
            this.lblMin.Text = "Min";
            // 
            // lblMax
            // 
            this.lblMax.AutoSize = true;
            this.lblMax.Location = new System.Drawing.Point(628, 131);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(27, 13);
            this.lblMax.TabIndex = 13;
            this.lblMax.Text = "Max";
            // 
            // chkInfoStamp
            // 
            this.chkInfoStamp.AutoSize = true;
            this.chkInfoStamp.Location = new System.Drawing.Point(15, 158);
            this.chkInfoStamp.Name = "chkInfoStamp";
            this.chkInfoStamp.Size = new System.Drawing.Size(214, 17);
            this.chkInfoStamp.TabIndex = 14;
            this.chkInfoStamp.Text = "Write file information onto output images";
            this.chkInfoStamp.UseVisualStyleBackColor = true;
            this.chkInfoStamp.CheckedChanged += new System.EventHandler(this.chkInfoStamp_CheckedChanged);
            // 
            // cboInfoStampDataTop1
            // 
            this.cboInfoStampDataTop1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboInfoStampDataTop1.FormattingEnabled = true;
            this.cboInfoStampDataTop1.Items.AddRange(new object[] {
            "",
            "Date",
            "Time",
            "File Name",
            "Picture Title",
            "Camera Make",
            "Camera Model"});
            this.cboInfoStampDataTop1.Location = new System.Drawing.Point(89, 181);
            this.cboInfoStampDataTop1.Name = "cboInfoStampDataTop1";
            this.cboInfoStampDataTop1.Size = new System.Drawing.Size(97, 21);
            this.cboInfoStampDataTop1.TabIndex = 15;
            // 
            // cboInfoStampDataTop2
            // 
            this.cboInfoStampDataTop2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboInfoStampDataTop2.FormattingEnabled = true;
            this.cboInfoStampDataTop2.Items.AddRange(new object[] {
            "",
            "Date",
            "Time",
            "File Name",
            "Picture Title",
            "Camera Make",
            "Camera Model"});
            this.cboInfoStampDataTop2.Location = new System.Drawing.Point(192, 181);
            this.cboInfoStampDataTop2.Name = "cboInfoStampDataTop2";
            this.cboInfoStampDataTop2.Size = new System.Drawing.Size(97, 21);
            this.cboInfoStampDataTop2.TabIndex = 16;
            // 
            // cboInfoStampDataTop3
            // 
            this.cboInfoStampDataTop3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboInfoStampDataTop3.FormattingEnabled = true;
            this.cboInfoStampDataTop3.Items.AddRange(new object[] {
            "",
            "Date",
            "Time",
            "File Name",
            "Picture Title",
            "Camera Make",
            "Camera Model"});
            this.cboInfoStampDataTop3.Location = new System.Drawing.Point(295, 181);
            this.cboInfoStampDataTop3.Name = "cboInfoStampDataTop3";
            this.cboInfoStampDataTop3.Size = new System.Drawing.Size(97, 21);
            this.cboInfoStampDataTop3.TabIndex = 17;
            // 
            // lblInfoStampTop
            // 
            this.lblInfoStampTop.AutoSize = true;
            this.lblInfoStampTop.Location = new System.Drawing.Point(12, 184);
            this.lblInfoStampTop.Name = "lblInfoStampTop";
            this.lblInfoStampTop.Size = new System.Drawing.Size(26, 13);
            this.lblInfoStampTop.TabIndex = 18;
            this.lblInfoStampTop.Text = "Top";
            // 
            // lblInfoStampBottom
            // 
            this.lblInfoStampBottom.AutoSize = true;
            this.lblInfoStampBottom.Location = new System.Drawing.Point(12, 212);
            this.lblInfoStampBottom.Name = "lblInfoStampBottom";
            this.lblInfoStampBottom.Size = new System.Drawing.Size(40, 13);
            this.lblInfoStampBottom.TabIndex = 19;
            this.lblInfoStampBottom.Text = "Bottom";
            // 
            // cboInfoStampDataBottom1
            // 
            this.cboInfoStampDataBottom1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboInfoStampDataBottom1.FormattingEnabled = true;
            this.cboInfoStampDataBottom1.Items.AddRange(new object[] {
            "",
            "Date",
            "Time",
            "File Name",
            "Picture Title",
            "Camera Make",
            "Camera Model"});
            this.cboInfoStampDataBottom1.Location = new System.Drawing.Point(89, 208);
            this.cboInfoStampDataBottom1.Name = "cboInfoStampDataBottom1";
            this.cboInfoStampDataBottom1.Size = new System.Drawing.Size(97, 21);
            this.cboInfoStampDataBottom1.TabIndex = 21;
            // 
            // cboInfoStampDataBottom2
            // 
            this.cboInfoStampDataBottom2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboInfoStampDataBottom2.FormattingEnabled = true;
            this.cboInfoStampDataBottom2.Items.AddRange(new object[] {
            "",
            "Date",
            "Time",
            "File Name",
            "Picture Title",
            "Camera Make",
            "Camera Model"});
            this.cboInfoStampDataBottom2.Location = new System.Drawing.Point(192, 209);
            this.cboInfoStampDataBottom2.Name = "cboInfoStampDataBottom2";
            this.cboInfoStampDataBottom2.Size = new System.Drawing.Size(97, 21);
            this.cboInfoStampDataBottom2.TabIndex = 22;
            // 
            // cboInfoStampDataBottom3
            // 
            this.cboInfoStampDataBottom3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboInfoStampDataBottom3.FormattingEnabled = true;
            this.cboInfoStampDataBottom3.Items.AddRange(new object[] {
            "",
            "Date",
            "Time",
            "File Name",
            "Picture Title",
            "Camera Make",
            "Camera Model"});
            this.cboInfoStampDataBottom3.Location = new System.Drawing.Point(295, 208);
            this.cboInfoStampDataBottom3.Name = "cboInfoStampDataBottom3";
            this.cboInfoStampDataBottom3.Size = new System.Drawing.Size(97, 21);
            this.cboInfoStampDataBottom3.TabIndex = 23;
            // 
            // cboInfoStampDataTop4
            // 
            this.cboInfoStampDataTop4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboInfoStampDataTop4.FormattingEnabled = true;
            this.cboInfoStampDataTop4.Items.AddRange(new object[] {
            "",
            "Date",
            "Time",
            "File Name",
            "Picture Title",
            "Camera Make",
            "Camera Model"});
            this.cboInfoStampDataTop4.Location = new System.Drawing.Point(398, 181);
            this.cboInfoStampDataTop4.Name = "cboInfoStampDataTop4";
            this.cboInfoStampDataTop4.Size = new System.Drawing.Size(97, 21);
            this.cboInfoStampDataTop4.TabIndex = 18;
            // 
            // cboInfoStampDataBottom4
            // 
            this.cboInfoStampDataBottom4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboInfoStampDataBottom4.FormattingEnabled = true;
            this.cboInfoStampDataBottom4.Items.AddRange(new object[] {
            "",
            "Date",
            "Time",
            "File Name",
            "Picture Title",
            "Camera Make",
            "Camera Model"});
            this.cboInfoStampDataBottom4.Location = new System.Drawing.Point(398, 208);
            this.cboInfoStampDataBottom4.Name = "cboInfoStampDataBottom4";
            this.cboInfoStampDataBottom4.Size = new System.Drawing.Size(97, 21);
            this.cboInfoStampDataBottom4.TabIndex = 24;
            // 
            // cboInfoStampDataTop5
            // 
            this.cboInfoStampDataTop5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboInfoStampDataTop5.FormattingEnabled = true;
            this.cboInfoStampDataTop5.Items.AddRange(new object[] {
            "",
            "Date",
            "Time",
            "File Name",
            "Picture Title",
            "Camera Make",
            "Camera Model"});
            this.cboInfoStampDataTop5.Location = new System.Drawing.Point(501, 181);
            this.cboInfoStampDataTop5.Name = "cboInfoStampDataTop5";
            this.cboInfoStampDataTop5.Size = new System.Drawing.Size(97, 21);
            this.cboInfoStampDataTop5.TabIndex = 19;
            // 
            // cboInfoStampDataBottom5
            // 
            this.cboInfoStampDataBottom5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboInfoStampDataBottom5.FormattingEnabled = true;
            this.cboInfoStampDataBottom5.Location = new System.Drawing.Point(501, 208);
            this.cboInfoStampDataBottom5.Name = "cboInfoStampDataBottom5";
            this.cboInfoStampDataBottom5.Size = new System.Drawing.Size(97, 21);
            this.cboInfoStampDataBottom5.TabIndex = 25;
            // 
            // chkRightJustifyTop
            // 
            this.chkRightJustifyTop.AutoSize = true;
            this.chkRightJustifyTop.Location = new System.Drawing.Point(606, 183);
            this.chkRightJustifyTop.Name = "chkRightJustifyTop";
            this.chkRightJustifyTop.Size = new System.Drawing.Size(83, 17);
            this.chkRightJustifyTop.TabIndex = 20;
            this.chkRightJustifyTop.Text = "Right Justify";
            this.chkRightJustifyTop.UseVisualStyleBackColor = true;
            // 
            // chkRightJustifyBottom
            // 
            this.chkRightJustifyBottom.AutoSize = true;
            this.chkRightJustifyBottom.Location = new System.Drawing.Point(606, 210);
            this.chkRightJustifyBottom.Name = "chkRightJustifyBottom";
            this.chkRightJustifyBottom.Size = new System.Drawing.Size(83, 17);
            this.chkRightJustifyBottom.TabIndex = 26;
            this.chkRightJustifyBottom.Text = "Right Justify";
            this.chkRightJustifyBottom.UseVisualStyleBackColor = true;
            // 
            // frmOptions
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(707, 291);
            this.ControlBox = false;
            this.Controls.Add(this.chkRightJustifyBottom);
            this.Controls.Add(this.chkRightJustifyTop);
            this.Controls.Add(this.cboInfoStampDataBottom5);
            this.Controls.Add(this.cboInfoStampDataTop5);
            this.Controls.Add(this.cboInfoStampDataBottom4);
            this.Controls.Add(this.cboInfoStampDataTop4);
            this.Controls.Add(this.cboInfoStampDataBottom3);
            this.Controls.Add(this.cboInfoStampDataBottom2);
            this.Controls.Add(this.cboInfoStampDataBottom1);
            this.Controls.Add(this.lblInfoStampBottom);
            this.Controls.Add(this.lblInfoStampTop);
            this.Controls.Add(this.cboInfoStampDataTop3);
            this.Controls.Add(this.cboInfoStampDataTop2);
            this.Controls.Add(this.cboInfoStampDataTop1);
            this.Controls.Add(this.chkInfoStamp);
            this.Controls.Add(this.lblMax);
            this.Controls.Add(this.lblMin);
            this.Controls.Add(this.lblQuality);
            this.Controls.Add(this.trkQuality);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnChooseFolder);
            this.Controls.Add(this.lblOutputFolder);
            this.Controls.Add(this.txtOutputFolder);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblHeight);
            this.Controls.Add(this.txtHeight);
            this.Controls.Add(this.lblWidth);
            this.Controls.Add(this.txtWidth);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "frmOptions";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "FrameSize Options";
            this.Load += new System.EventHandler(this.frmOptions_Load);
            ((System.ComponentModel.ISupportInitialize)(this.trkQuality)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
