namespace TAUserChartControl.TimeLineCustomControl
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Data;    

    /// <summary>
    /// Sub-form of the UserChart Control that lists the log data behind a chart point
    /// </summary>
    [LicenseProvider(typeof(Licensing.DecryptingLicenseProvider))]
    public class FrmDisplayData : Form
    {
        private IContainer components;
        private Label label1;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private TA.CustomControls.AACommandButton cmdCancelPopupWndow;
        Font myFont;

        DateTime myStartDate;
        DateTime myEndDate;
        SetDataRetriveType myType;
        DataTable myData;

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                myFont.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Generated Code
        private void InitializeComponent()
        {
            if (Localization.Messages.IsEnabled(72))
            {
                this.label1 = new System.Windows.Forms.Label();
                this.listView1 = new System.Windows.Forms.ListView();
                this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
                this.cmdCancelPopupWndow = new TA.CustomControls.AACommandButton();
                this.SuspendLayout();
                // 
                // label1
                // 
                this.label1.AutoSize = true;
                this.label1.Font = new System.Drawing.Font(Localization.Messages.GetString(7012), 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(51)))), ((int)(((byte)(8)))));
                this.label1.Location = new System.Drawing.Point(12, 8);
                this.label1.MaximumSize = new System.Drawing.Size(201, 0);
                this.label1.Name = Localization.Messages.GetString(7056);
                this.label1.Size = new System.Drawing.Size(64, 25);
                this.label1.TabIndex = 0;
                this.label1.Text = Localization.Messages.GetString(7072);
                // 
                // listView1
                // 
                this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
                this.listView1.Location = new System.Drawing.Point(7, 40);
                this.listView1.Name = Localization.Messages.GetString(7088);
                this.listView1.OwnerDraw = true;
                this.listView1.Size = new System.Drawing.Size(610, 270);
                this.listView1.TabIndex = 1;
                this.listView1.UseCompatibleStateImageBehavior = false;
                this.listView1.View = System.Windows.Forms.View.Details;
                this.listView1.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listView1_DrawColumnHeader);
                this.listView1.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listView1_DrawSubItem);
                // 
                // columnHeader1
                // 
                this.columnHeader1.Text = "";
                // 
                // cmdCancelPopupWndow
                // 
                this.cmdCancelPopupWndow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
                this.cmdCancelPopupWndow.ButtonBackGroundImage = null;
                this.cmdCancelPopupWndow.ButtonDisableImage = null;
                this.cmdCancelPopupWndow.ButtonEnabled = true;
                this.cmdCancelPopupWndow.ButtonText = Localization.Messages.GetString(7122);
                this.cmdCancelPopupWndow.ButtonTextFont = null;
                this.cmdCancelPopupWndow.Cursor = System.Windows.Forms.Cursors.Hand;
                this.cmdCancelPopupWndow.IsDefault = false;
                this.cmdCancelPopupWndow.Location = new System.Drawing.Point(284, 316);
                this.cmdCancelPopupWndow.MousePointer = TA.CustomControls.AACommandButton.MouseSymbol.Default;
                this.cmdCancelPopupWndow.Name = Localization.Messages.GetString(7130);
                this.cmdCancelPopupWndow.Size = new System.Drawing.Size(57, 22);
                this.cmdCancelPopupWndow.TabIndex = 2;
                this.cmdCancelPopupWndow.Text = Localization.Messages.GetString(7144);
                this.cmdCancelPopupWndow.ToolTip = "";
                this.cmdCancelPopupWndow.UseVisualStyleBackColor = false;
                this.cmdCancelPopupWndow.OnButtonClick += new System.EventHandler(this.cmdCancelPopupWndow_Click);
                // 
                // FrmDisplayData
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
                this.ClientSize = new System.Drawing.Size(625, 343);
                this.Controls.Add(this.cmdCancelPopupWndow);
                this.Controls.Add(this.listView1);
                this.Controls.Add(this.label1);
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = Localization.Messages.GetString(7152);
                this.ShowInTaskbar = false;
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                this.Text = Localization.Messages.GetString(7184);
                this.Load += new System.EventHandler(this.DisplayTable_Load);
                this.ResumeLayout(false);
                this.PerformLayout();
            }

        }
        #endregion

        /// <summary>
        /// Gets (set) - Report Start date
        /// </summary>
        public DateTime FromDate
        {
            get { return this.myStartDate; }
            set { this.myStartDate = value; }
        }

        /// <summary>
        /// Gets (set) - Report End Date
        /// </summary>
        public DateTime ToDate
        {
            get { return this.myEndDate; }
            set { this.myEndDate = value; }
        }

        /// <summary>
        /// Gets (set) - Defines what kind of data should this sub-form display
        /// </summary>
        public SetDataRetriveType TypeOfData
        {
            get { return this.myType; }
            set { this.myType = value; }
        }

        /// <summary>
        /// The data which is to be displayed
        /// </summary>
        public DataTable DtLogData
        {
            get { return this.myData; }
            set { this.myData = value; }
        }

        public FrmDisplayData()
        {
            LicenseManager.Validate(typeof(Licensing.DecryptingLicenseProvider));            
            myFont = new Font(Localization.Messages.GetString(7216), 8F);
            InitializeComponent();
            this.AcceptButton = cmdCancelPopupWndow;
            this.CancelButton = cmdCancelPopupWndow;
        }        

        #region Events - FrmDisplayData_Load()
        private void DisplayTable_Load(object sender, EventArgs e)
        {
            CreateColumns();
            FillData();
            label1.Text = FromDate.ToString(Localization.Messages.GetString(7252));

        }
        #endregion

        #region CreateColumns()
        /// <summary>
        /// Creates columns for the ListView
        /// </summary>
        private void CreateColumns()
        {
            if (Localization.Messages.IsEnabled(76))
            {
                this.Text = DtLogData.TableName;
                listView1.Columns.Clear();
                listView1.Columns.Add(Localization.Messages.GetString(7278));
                if (this.Text.Contains(Localization.Messages.GetString(7292)))
                {
                    listView1.Columns.Add(Localization.Messages.GetString(7312));                    
                }
                else
                {
                    listView1.Columns.Add(Localization.Messages.GetString(7342));                    
                }
                listView1.Columns.Add(Localization.Messages.GetString(7364));
                listView1.Columns.Add(Localization.Messages.GetString(7376));
                if (this.Text.Contains(Localization.Messages.GetString(7402)))
                {
                    listView1.Columns.Add(Localization.Messages.GetString(7422));                    
                }
                else
                {
                    listView1.Columns.Add(Localization.Messages.GetString(7462));
                }                
                listView1.GridLines = true;
                listView1.Columns[0].Width = 40;
                listView1.Columns[1].Width = 100;
                listView1.Columns[2].Width = 70;
                listView1.Columns[3].Width = 130;
                listView1.Columns[4].Width = 280;
                listView1.FullRowSelect = true;
            }
        }
        #endregion

        #region FillData()
        /// <summary>
        /// Fills data in the ListView
        /// </summary>
        private void FillData()
        {
            if (Localization.Messages.IsEnabled(80))
            {
                try
                {
                    listView1.Items.Clear();
                    for (int _Index = 0; _Index < DtLogData.Rows.Count; _Index++)
                    {
                        DataRow _Row = DtLogData.Rows[_Index];
                        ListViewItem _lItem = new ListViewItem((_Index + 1).ToString());
                        _lItem.SubItems.Add(_Row[Localization.Messages.GetString(7494)].ToString());
                        _lItem.SubItems.Add(_Row[Localization.Messages.GetString(7504)].ToString());
                        string _FType = _Row[Localization.Messages.GetString(7514)].ToString().Contains(Automation.Common.EnvironmentVariables.EXT_TASKFILE) ? Localization.Messages.GetString(7544) : Localization.Messages.GetString(7524);

                        switch (TypeOfData)
                        {
                            case SetDataRetriveType.Run:
                                _lItem.SubItems.Add(GetRunStatusText(Convert.ToInt16(_Row[Localization.Messages.GetString(7556)].ToString())));
                                break;

                            case SetDataRetriveType.Created:
                                _lItem.SubItems.Add(_FType + Localization.Messages.GetString(7566));
                                break;

                            case SetDataRetriveType.Modified:
                                _lItem.SubItems.Add(_FType + Localization.Messages.GetString(7588));
                                break;

                            case SetDataRetriveType.Deleted:
                                _lItem.SubItems.Add(_FType + Localization.Messages.GetString(7618));
                                break;
                        }

                        _lItem.SubItems.Add(_Row[Localization.Messages.GetString(7638)].ToString());
                        listView1.Items.Add(_lItem);
                    }
                }
                catch (Exception _Ex)
                {
                    Automation.Common.Log.Write(Automation.Common.Log.Modules.KAEvents, Automation.Common.Log.LogTypes.Error, Localization.Messages.GetString(7652), string.Empty, _Ex);
                }
            }
        }
        #endregion

        #region GetRunStatusText()
        /// <summary>
        /// Based on the code it gives back the string definition of the code
        /// </summary>
        /// <param name="RunStatusCode"></param>
        /// <returns></returns>
        private string GetRunStatusText(int RunStatusCode)
        {
            string _Result = null;

            switch (RunStatusCode)
            {
                case 2:
                    _Result = Localization.Messages.GetString(7680);
                    break;
                case 5:
                    _Result = Localization.Messages.GetString(7700);
                    break;
                case 1:
                    _Result = Localization.Messages.GetString(7720);
                    break;
                case 3:
                    _Result = Localization.Messages.GetString(7736);
                    break;
                case 4:
                    _Result = Localization.Messages.GetString(7752);
                    break;
                case 6:
                    _Result = Localization.Messages.GetString(7768);
                    break;
            }

            return _Result;
        }
        #endregion

        #region Events - cmdCancelPopupWndow_Click()
        private void cmdCancelPopupWndow_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Events - listview1_DrawColumnHeader()
        private void listView1_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            if (Localization.Messages.IsEnabled(84))
            {
                e.DrawDefault = false;
                Rectangle _Rect = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, 20);

                using (SolidBrush _Brush = new SolidBrush(Color.FromArgb(210, 163, 119)))
                {
                    e.Graphics.FillRectangle(_Brush, _Rect);
                }
                ControlPaint.DrawBorder3D(e.Graphics, _Rect, Border3DStyle.Raised);

                e.Graphics.DrawString(e.Header.Text, myFont, Brushes.Black,
                    e.Bounds.Left + 5, 4);
            }
        }
        #endregion

        #region Events - listView1_DrawSubItem()
        private void listView1_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        }
		static FrmDisplayData()
		{
    		LicenseManager.Validate(typeof(Licensing.DecryptingLicenseProvider));
		}

        /// <summary>
        /// Kind of data displayed by the sub-form
        /// </summary>
        public enum SetDataRetriveType : int
        {
            Run = 0,
            Modified = 1,
            Created = 2,
            Deleted = 3,
        }
	}
    #endregion
}
