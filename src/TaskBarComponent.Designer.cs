namespace WindowPositionRestore
{
    partial class TaskBarComponent
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Display_Front;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Display_PrimaryDisplay;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Exit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_About;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;

        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Restore_Flag;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Save_Position;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Layout_Position;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Layout_LastExec_Position;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WindowPositionRestore.TaskBarComponent));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_Display_Front = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Display_PrimaryDisplay = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_Restore_Flag = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Save_Position = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Layout_Position = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Layout_LastExec_Position = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_About = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "WindowPositionRestore";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.NotifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator3,
            this.toolStripMenuItem_Display_Front,
            this.toolStripMenuItem_Display_PrimaryDisplay,
            this.toolStripSeparator1,
            this.toolStripMenuItem_Restore_Flag,
            this.toolStripMenuItem_Save_Position,
            this.toolStripMenuItem_Layout_Position,
            this.toolStripMenuItem_Layout_LastExec_Position,
            this.toolStripSeparator4,
            this.toolStripMenuItem_About,
            this.toolStripSeparator2,
            this.toolStripMenuItem_Exit});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowCheckMargin = true;
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.Size = new System.Drawing.Size(311, 266);
            this.contextMenuStrip1.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.ContextMenuStrip1_Closing);
            this.contextMenuStrip1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.Menu_PreviewKeyDown);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(307, 6);
            // 
            // toolStripMenuItem_Display_Front
            // 
            this.toolStripMenuItem_Display_Front.Font = new System.Drawing.Font("Yu Gothic UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripMenuItem_Display_Front.Name = "toolStripMenuItem_Display_Front";
            this.toolStripMenuItem_Display_Front.Size = new System.Drawing.Size(310, 34);
            this.toolStripMenuItem_Display_Front.Text = "前面に表示";
            // 
            // toolStripMenuItem_Display_PrimaryDisplay
            // 
            this.toolStripMenuItem_Display_PrimaryDisplay.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            this.toolStripMenuItem_Display_PrimaryDisplay.Name = "toolStripMenuItem_Display_PrimaryDisplay";
            this.toolStripMenuItem_Display_PrimaryDisplay.Size = new System.Drawing.Size(310, 34);
            this.toolStripMenuItem_Display_PrimaryDisplay.Text = "プライマリディスプレイに表示";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(307, 6);
            // 
            // toolStripMenuItem_Restore_Flag
            // 
            this.toolStripMenuItem_Restore_Flag.Checked = true;
            this.toolStripMenuItem_Restore_Flag.CheckOnClick = true;
            this.toolStripMenuItem_Restore_Flag.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem_Restore_Flag.Name = "toolStripMenuItem_Restore_Flag";
            this.toolStripMenuItem_Restore_Flag.Size = new System.Drawing.Size(310, 34);
            this.toolStripMenuItem_Restore_Flag.Text = "toolStripMenuItem1";
            // 
            // toolStripMenuItem_Save_Position
            // 
            this.toolStripMenuItem_Save_Position.Name = "toolStripMenuItem_Save_Position";
            this.toolStripMenuItem_Save_Position.Size = new System.Drawing.Size(310, 34);
            this.toolStripMenuItem_Save_Position.Text = "toolStripMenuItem1";
            // 
            // toolStripMenuItem_Layout_Position
            // 
            this.toolStripMenuItem_Layout_Position.Name = "toolStripMenuItem_Layout_Position";
            this.toolStripMenuItem_Layout_Position.Size = new System.Drawing.Size(310, 34);
            this.toolStripMenuItem_Layout_Position.Text = "toolStripMenuItem2";
            // 
            // toolStripMenuItem_Layout_LastExec_Position
            // 
            this.toolStripMenuItem_Layout_LastExec_Position.Name = "toolStripMenuItem_Layout_LastExec_Position";
            this.toolStripMenuItem_Layout_LastExec_Position.Size = new System.Drawing.Size(32, 19);
            this.toolStripMenuItem_Layout_LastExec_Position.Text = "toolStripMenuItem1";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(307, 6);
            // 
            // toolStripMenuItem_About
            // 
            this.toolStripMenuItem_About.Name = "toolStripMenuItem_About";
            this.toolStripMenuItem_About.Size = new System.Drawing.Size(310, 34);
            this.toolStripMenuItem_About.Text = "About";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(307, 6);
            // 
            // toolStripMenuItem_Exit
            // 
            this.toolStripMenuItem_Exit.Name = "toolStripMenuItem_Exit";
            this.toolStripMenuItem_Exit.Size = new System.Drawing.Size(310, 34);
            this.toolStripMenuItem_Exit.Text = "終了";
            this.contextMenuStrip1.ResumeLayout(false);

        }

        #endregion
    }
}
