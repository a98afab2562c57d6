/*
 * Hosts an embedded Flash body picture and lists the patient's records for the body area the user
 * clicks in it. SetPatientInfo stores the hospital and patient IDs, which every later search
 * reads. Each FSCommand from the Flash movie logs on to the database, searches once per
 * comma-separated argument, then rebuilds four result tables (visits, exams, lab tests,
 * operations) with one item control per record. Double-clicking an item control raises
 * BodyNaviItemClicked with that item's data.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using System.Data.Common;
using BodyNaviCtrl.DataAccess.Database;

namespace BodyNaviCtrl
{
	/// <summary>
	/// 病历索引控件
	/// </summary>
	public class BodyNaviCtrl : System.Windows.Forms.UserControl
	{
        #region event

        /// <summary>
        /// Handlers receive the data item behind the double-clicked entry, not the control itself.
        /// </summary>
        public delegate void BodyNaviItemClickedEventHandler( BodyNaviItem bni );
        public event BodyNaviItemClickedEventHandler BodyNaviItemClicked;

        private void RaiseBodyNaviItemClickedEvent( BodyNaviItem bni )
        {
            // The null check skips raising when nothing has subscribed.
            if ( BodyNaviItemClicked != null )
            {
                BodyNaviItemClicked( bni );
            }
        }

        #endregion

        #region members

        //病人信息
        PatientInfo m_PatInfo = new PatientInfo();

        #endregion

        #region constructor / destructor

        
		/// <summary>
		/// Every instance writes the movie to the same file, body.swf in the TEMP directory, and
		/// FileMode.Create overwrites any earlier copy.
		/// </summary>
		public BodyNaviCtrl()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();

            // 释放资源
            // 获取临时目录
            string strTmpPath = Environment.GetEnvironmentVariable( "TEMP" );

            // 临时文件名
            string strTmpFilePath = strTmpPath + @"\body.swf";

            // 临时文件
            System.IO.FileStream fs = new System.IO.FileStream( strTmpFilePath, System.IO.FileMode.Create );

            // 获取资源内容
            byte[] swf = (byte[])Resource.ResourceManager.GetObject( "body" );

            // 写入流
            fs.Write( swf, 0, swf.Length );
            // The stream is closed before Movie is set, so the player loads a complete file; this
            // step must follow InitializeComponent, which creates axShockwaveFlash1.
            fs.Flush();
            fs.Close();

            // 更改Flash
            axShockwaveFlash1.Movie = strTmpFilePath;
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region 组件设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( BodyNaviCtrl ) );
            this.panel1 = new System.Windows.Forms.Panel();
            this.axShockwaveFlash1 = new AxShockwaveFlashObjects.AxShockwaveFlash();
            this.pnlResult = new System.Windows.Forms.Panel();
            this.tlpResult = new System.Windows.Forms.TableLayoutPanel();
            this.lblVisit = new System.Windows.Forms.Label();
            this.lblExam = new System.Windows.Forms.Label();
            this.lblLabTest = new System.Windows.Forms.Label();
            this.lblOperation = new System.Windows.Forms.Label();
            this.tlpVisitResult = new System.Windows.Forms.TableLayoutPanel();
            this.tlpExamResult = new System.Windows.Forms.TableLayoutPanel();
            this.tlpLabTestResult = new System.Windows.Forms.TableLayoutPanel();
            this.tlpOperationResult = new System.Windows.Forms.TableLayoutPanel();
            this.panel1.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.axShockwaveFlash1 ) ).BeginInit();
            this.pnlResult.SuspendLayout();
            this.tlpResult.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add( this.axShockwaveFlash1 );
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point( 0, 0 );
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size( 238, 320 );
            this.panel1.TabIndex = 0;
            // 
            // axShockwaveFlash1
            // 
            this.axShockwaveFlash1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axShockwaveFlash1.Enabled = true;
            this.axShockwaveFlash1.Location = new System.Drawing.Point( 0, 0 );
            this.axShockwaveFlash1.Name = "axShockwaveFlash1";
            this.axShockwaveFlash1.OcxState = ( (System.Windows.Forms.AxHost.State)( resources.GetObject( "axShockwaveFlash1.OcxState" ) ) );
            this.axShockwaveFlash1.Size = new System.Drawing.Size( 238, 320 );
            this.axShockwaveFlash1.TabIndex = 0;
            this.axShockwaveFlash1.FSCommand += new AxShockwaveFlashObjects._IShockwaveFlashEvents_FSCommandEventHandler( this.axShockwaveFlash1_FSCommand );
            // 
            // pnlResult
            // 
            this.pnlResult.AutoScroll = true;
            this.pnlResult.BackColor = System.Drawing.Color.White;
            this.pnlResult.Controls.Add( this.tlpResult );
            this.pnlResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlResult.Location = new System.Drawing.Point( 0, 320 );
            this.pnlResult.Name = "pnlResult";
            this.pnlResult.Size = new System.Drawing.Size( 238, 218 );
            this.pnlResult.TabIndex = 1;
            // 
            // tlpResult
            // 
            this.tlpResult.AutoSize = true;
            this.tlpResult.ColumnCount = 1;
            this.tlpResult.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tlpResult.Controls.Add( this.lblVisit, 0, 0 );
            this.tlpResult.Controls.Add( this.lblExam, 0, 2 );
            this.tlpResult.Controls.Add( this.lblLabTest, 0, 4 );
            this.tlpResult.Controls.Add( this.lblOperation, 0, 6 );
            this.tlpResult.Controls.Add( this.tlpVisitResult, 0, 1 );
            this.tlpResult.Controls.Add( this.tlpExamResult, 0, 3 );
            this.tlpResult.Controls.Add( this.tlpLabTestResult, 0, 5 );
            this.tlpResult.Controls.Add( this.tlpOperationResult, 0, 7 );
            this.tlpResult.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpResult.Location = new System.Drawing.Point( 0, 0 );
            this.tlpResult.Name = "tlpResult";
            this.tlpResult.RowCount = 8;
            this.tlpResult.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tlpResult.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tlpResult.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tlpResult.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tlpResult.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tlpResult.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tlpResult.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tlpResult.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tlpResult.Size = new System.Drawing.Size( 238, 124 );
            this.tlpResult.TabIndex = 0;
            // 
            // lblVisit
            // 
            this.lblVisit.AutoSize = true;
            this.lblVisit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblVisit.Font = new System.Drawing.Font( "SimSun", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 134 ) ) );
            this.lblVisit.Location = new System.Drawing.Point( 3, 0 );
            this.lblVisit.Name = "lblVisit";
            this.lblVisit.Padding = new System.Windows.Forms.Padding( 0, 5, 0, 1 );
            this.lblVisit.Size = new System.Drawing.Size( 232, 25 );
            this.lblVisit.TabIndex = 0;
            this.lblVisit.Text = "就诊(0)";
            this.lblVisit.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblExam
            // 
            this.lblExam.AutoSize = true;
            this.lblExam.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblExam.Font = new System.Drawing.Font( "SimSun", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 134 ) ) );
            this.lblExam.Location = new System.Drawing.Point( 3, 31 );
            this.lblExam.Name = "lblExam";
            this.lblExam.Padding = new System.Windows.Forms.Padding( 0, 5, 0, 1 );
            this.lblExam.Size = new System.Drawing.Size( 232, 25 );
            this.lblExam.TabIndex = 1;
            this.lblExam.Text = "检查(0)";
            this.lblExam.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblLabTest
            // 
            this.lblLabTest.AutoSize = true;
            this.lblLabTest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLabTest.Font = new System.Drawing.Font( "SimSun", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 134 ) ) );
            this.lblLabTest.Location = new System.Drawing.Point( 3, 62 );
            this.lblLabTest.Name = "lblLabTest";
            this.lblLabTest.Padding = new System.Windows.Forms.Padding( 0, 5, 0, 1 );
            this.lblLabTest.Size = new System.Drawing.Size( 232, 25 );
            this.lblLabTest.TabIndex = 2;
            this.lblLabTest.Text = "检验(0)";
            this.lblLabTest.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblOperation
            // 
            this.lblOperation.AutoSize = true;
            this.lblOperation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblOperation.Font = new System.Drawing.Font( "SimSun", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 134 ) ) );
            this.lblOperation.Location = new System.Drawing.Point( 3, 93 );
            this.lblOperation.Name = "lblOperation";
            this.lblOperation.Padding = new System.Windows.Forms.Padding( 0, 5, 0, 1 );
            this.lblOperation.Size = new System.Drawing.Size( 232, 25 );
            this.lblOperation.TabIndex = 3;
            this.lblOperation.Text = "手术(0)";
            this.lblOperation.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // tlpVisitResult
            // 
            this.tlpVisitResult.AutoSize = true;
            this.tlpVisitResult.ColumnCount = 1;
            this.tlpVisitResult.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tlpVisitResult.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpVisitResult.Location = new System.Drawing.Point( 3, 28 );
            this.tlpVisitResult.Name = "tlpVisitResult";
            this.tlpVisitResult.Padding = new System.Windows.Forms.Padding( 15, 0, 0, 0 );
            this.tlpVisitResult.RowCount = 1;
            this.tlpVisitResult.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tlpVisitResult.Size = new System.Drawing.Size( 232, 0 );
            this.tlpVisitResult.TabIndex = 4;
            // 
            // tlpExamResult
            // 
            this.tlpExamResult.AutoSize = true;
            this.tlpExamResult.ColumnCount = 1;
            this.tlpExamResult.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpExamResult.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpExamResult.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpExamResult.Location = new System.Drawing.Point( 3, 59 );
            this.tlpExamResult.Name = "tlpExamResult";
            this.tlpExamResult.Padding = new System.Windows.Forms.Padding( 15, 0, 0, 0 );
            this.tlpExamResult.RowCount = 1;
            this.tlpExamResult.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpExamResult.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpExamResult.Size = new System.Drawing.Size( 232, 0 );
            this.tlpExamResult.TabIndex = 5;
            // 
            // tlpLabTestResult
            // 
            this.tlpLabTestResult.AutoSize = true;
            this.tlpLabTestResult.ColumnCount = 1;
            this.tlpLabTestResult.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpLabTestResult.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpLabTestResult.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpLabTestResult.Location = new System.Drawing.Point( 3, 90 );
            this.tlpLabTestResult.Name = "tlpLabTestResult";
            this.tlpLabTestResult.Padding = new System.Windows.Forms.Padding( 15, 0, 0, 0 );
            this.tlpLabTestResult.RowCount = 1;
            this.tlpLabTestResult.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpLabTestResult.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpLabTestResult.Size = new System.Drawing.Size( 232, 0 );
            this.tlpLabTestResult.TabIndex = 6;
            // 
            // tlpOperationResult
            // 
            this.tlpOperationResult.AutoSize = true;
            this.tlpOperationResult.ColumnCount = 1;
            this.tlpOperationResult.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpOperationResult.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpOperationResult.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpOperationResult.Location = new System.Drawing.Point( 3, 121 );
            this.tlpOperationResult.Name = "tlpOperationResult";
            this.tlpOperationResult.Padding = new System.Windows.Forms.Padding( 15, 0, 0, 0 );
            this.tlpOperationResult.RowCount = 1;
            this.tlpOperationResult.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpOperationResult.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpOperationResult.Size = new System.Drawing.Size( 232, 0 );
            this.tlpOperationResult.TabIndex = 7;
            // 
            // BodyNaviCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.pnlResult );
            this.Controls.Add( this.panel1 );
            this.Name = "BodyNaviCtrl";
            this.Size = new System.Drawing.Size( 238, 538 );
            this.panel1.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this.axShockwaveFlash1 ) ).EndInit();
            this.pnlResult.ResumeLayout( false );
            this.pnlResult.PerformLayout();
            this.tlpResult.ResumeLayout( false );
            this.tlpResult.PerformLayout();
            this.ResumeLayout( false );

		}
		#endregion


        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Panel pnlResult;
        /// <summary>
        /// Its FSCommand event is the only entry point that starts a search.
        /// </summary>
        private AxShockwaveFlashObjects.AxShockwaveFlash axShockwaveFlash1;
        private TableLayoutPanel tlpResult;
        private Label lblVisit;
        private Label lblExam;
        private Label lblLabTest;
        private Label lblOperation;
        /// <summary>
        /// These four tables receive the item controls, one table per record category, and their
        /// child counts feed the heading labels.
        /// </summary>
        private TableLayoutPanel tlpVisitResult;
        private TableLayoutPanel tlpExamResult;
        private TableLayoutPanel tlpLabTestResult;
        private TableLayoutPanel tlpOperationResult;
        #endregion


        #region interfaces

		/// <summary>
		/// 设置患者信息
		/// </summary>
        public void SetPatientInfo( string HID, string PID )
        {
            // These two IDs are passed to every search made by later FSCommand events, so this
            // must be called before the user clicks the picture.
            m_PatInfo.OriginalHospitalID = HID;
            m_PatInfo.OriginalPatientID = PID;

            new DBAccess();
        }

        #endregion

        #region Event Handler

        private void axShockwaveFlash1_FSCommand( object sender, AxShockwaveFlashObjects._IShockwaveFlashEvents_FSCommandEvent e )
        {
            //从Flash传过来的参数按照","进行分隔
            string[] aryParams = e.args.Split( ',' );

            //根据参数查询目录数据库并加到BodyNavigation的集合中
            BodyNaviItemList bniList = new BodyNaviItemList();

            DBAccess dbAccess = new DBAccess();
            // The data source name is fixed here, while the user name and password come from the
            // BodyNaviCtrl.DbUser and BodyNaviCtrl.DbPassword app settings.
            dbAccess.LogOn( "VM_VMIAS_VICO", ConfigurationManager.AppSettings["BodyNaviCtrl.DbUser"], ConfigurationManager.AppSettings["BodyNaviCtrl.DbPassword"] );

            foreach ( string strParam in aryParams )
            {
                //调用病历命令读取数据并拼凑
                BodyNaviItemList bniListTemp = new BodyNaviItemList();
                // Each argument is searched into its own list, and only lists whose search
                // returned 0 are merged, so a failed area adds nothing.
                if ( 0 == dbAccess.SearchBodyNavigationInfo( m_PatInfo.OriginalHospitalID, m_PatInfo.OriginalPatientID, strParam, bniListTemp ) )
                {
                    bniList.AddRange( bniListTemp );
                }
            }
            dbAccess.LogOff();

            //删除原有的Label并释放
            foreach ( TableLayoutPanel tlp in new TableLayoutPanel[] { tlpVisitResult, tlpExamResult, tlpLabTestResult, tlpOperationResult } )
            {
                // Counting down keeps the indexes valid if disposing a control removes it from the
                // collection.
                for ( int i = tlp.Controls.Count - 1; i >= 0; i-- )
                {
                    tlp.Controls[i].Dispose();
                }
            }
            // Clearing afterwards leaves every table empty even if some disposed controls stayed
            // listed.
            tlpVisitResult.Controls.Clear();
            tlpExamResult.Controls.Clear();
            tlpLabTestResult.Controls.Clear();
            tlpOperationResult.Controls.Clear();

            //根据类型和数据生成自定义Label，分类显示
            foreach ( BodyNaviItem bni in bniList )
            {
                BodyNaviItemCtrl bnic = new BodyNaviItemCtrl();
                bnic.BNI = bni;
                bnic.Dock = DockStyle.Top;
                bnic.MouseDoubleClick += new MouseEventHandler(BodyNaviItemCtrl_MouseDoubleClick);

                // Inpatient and outpatient records share the visit table, and an item whose
                // TypeName matches none of these cases gets no table and is not counted.
                switch ( bni.TypeName )
                {
                    case "住院": case "门诊": 
                        tlpVisitResult.Controls.Add( bnic );
                        break;
                    case "检查":
                        tlpExamResult.Controls.Add( bnic );
                        break;
                    case "检验":
                        tlpLabTestResult.Controls.Add( bnic );
                        break;
                    case "手术":
                        tlpOperationResult.Controls.Add( bnic );
                        break;
                }
            }

            //显示数量
            lblVisit.Text = "就诊(" + tlpVisitResult.Controls.Count.ToString() + ")";
            // Each count is read from its table after filling, so two inpatient and one outpatient
            // item show as "就诊(3)".
            lblExam.Text = "检查(" + tlpExamResult.Controls.Count.ToString() + ")";
            lblLabTest.Text = "检验(" + tlpLabTestResult.Controls.Count.ToString() + ")";
            lblOperation.Text = "手术(" + tlpOperationResult.Controls.Count.ToString() + ")";
        }
    
        private void BodyNaviItemCtrl_MouseDoubleClick(object sender, EventArgs e)
        {
            // The cast holds because this handler is attached only to the BodyNaviItemCtrl
            // instances made in the FSCommand handler.
            BodyNaviItemCtrl bnic = (BodyNaviItemCtrl)sender;

            BodyNaviItem bni = bnic.BNI;

            //传递bni
            RaiseBodyNaviItemClickedEvent( bni );
        }

        #endregion
    }
	/// <summary>
	/// 病人信息
	/// </summary>
	public class PatientInfo
	{
        /// <summary>
        /// 患者ID 
        /// </summary>
		public string PatientID;

        /// <summary>
        /// 医院ID 
        /// </summary>
		public string OriginalHospitalID;

        /// <summary>
        /// 原始病人ID 
        /// </summary>
		public string OriginalPatientID;
	}

    /// <summary>
    /// 病历目录
    /// </summary>
    public class BodyNaviItem
    {
        /// <summary>
        /// Category label; the FSCommand switch compares it with exact strings to pick the result
        /// table.
        /// </summary>
        public string TypeName;

        /// <summary>
        /// 病历名称
        /// </summary>
        public List<string > TopicList = new List<string>();

        /// <summary>
        /// 病历日期
        /// </summary>
        public List<string> IndexList = new List<string>();
    }

    /// <summary>
    /// 病历目录集合
    /// </summary>
    public class BodyNaviItemList : List<BodyNaviItem>
    {
        public BodyNaviItemList()
            : base()
        {
        }
    }
}
