/*
 * Shows a small dialog with a combo box of names and two buttons, and returns the chosen or typed
 * text through nomList when OK is pressed.
 */
using System;
using System.Windows.Forms;

namespace ZenviNia.Structure
{
  public class ListDlg : Form
  {
    /// <summary>
    /// Set only by OnOkClick, so it stays null after Cancel or when the window is closed.
    /// </summary>
    public string nomList;

    #region Windows Form Designer generated code

    public ListDlg(string[] listnames, string strOKButton, string strAbortButton, string title, bool editable)
    {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            ListCombo.Items.AddRange(listnames);
            OkButton.Text = strOKButton;
            CancelButton.Text = strAbortButton;
            Text = title;
            // Editable mode lets the user type a name not in the list. Otherwise the first entry
            // is preselected, which throws if listnames is empty.
            if (editable)
                ListCombo.DropDownStyle = ComboBoxStyle.DropDown;
            else
            {
                ListCombo.DropDownStyle = ComboBoxStyle.DropDownList;
                ListCombo.SelectedIndex = 0; 
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
        {
            this.ListCombo = new System.Windows.Forms.ComboBox();
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ListCombo
            // 
            this.ListCombo.FormattingEnabled = true;
            this.ListCombo.Location = new System.Drawing.Point(22, 31);
            this.ListCombo.Name = EmbeddedStringTable.LookupString(17571);
            this.ListCombo.Size = new System.Drawing.Size(220, 21);
            this.ListCombo.TabIndex = 0;
            // 
            // OkButton
            // 
            this.OkButton.Location = new System.Drawing.Point(22, 88);
            this.OkButton.Name = EmbeddedStringTable.LookupString(17518);
            this.OkButton.Size = new System.Drawing.Size(98, 23);
            this.OkButton.TabIndex = 1;
            this.OkButton.Text = EmbeddedStringTable.LookupString(17527);
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OnOkClick);
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Location = new System.Drawing.Point(137, 88);
            this.CancelButton.Name = EmbeddedStringTable.LookupString(17443);
            this.CancelButton.Size = new System.Drawing.Size(105, 23);
            this.CancelButton.TabIndex = 2;
            this.CancelButton.Text = EmbeddedStringTable.LookupString(19623);
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // ListDlg
            //
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.CancelButton = this.CancelButton;
            this.ClientSize = new System.Drawing.Size(274, 134);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.ListCombo);
            this.Name = EmbeddedStringTable.LookupString(19641);
            this.Text = EmbeddedStringTable.LookupString(19633);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Button OkButton;
        /// <summary>
        /// Hides Form.CancelButton. InitializeComponent assigns this button to base.CancelButton so
        /// that Escape triggers it.
        /// </summary>
        internal new System.Windows.Forms.Button CancelButton;
        internal System.Windows.Forms.ComboBox ListCombo;
        #endregion

        private void OnCancelClick(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnOkClick(object sender, System.EventArgs e)
        {
            // Reads Text rather than the selected item, so a name typed in editable mode is
            // returned as well.
            nomList = ListCombo.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
