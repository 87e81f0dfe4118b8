/*
 * A small window shows the key stored in setting.ini in the working directory and lets the user
 * replace it. The constructor makes sure the file exists, then reads the current key through
 * ServiceNCM and keeps it in nowKey. Clicking the button runs SaveKey, which uses ReplaceText to
 * rewrite the file and then either restarts the application or opens the file for hand editing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace NCM文件转MP3
{
    public class GetRegCode : Form
    {
        /// <summary>
        /// Key text read at startup; ReplaceText looks for exactly this text in the file, so it
        /// must match what the file holds.
        /// </summary>
        private string nowKey;
        /// <summary>
        /// 注册认证机器码
        /// </summary>
        public GetRegCode()
        {
            InitializeComponent();
            nowKey = "";
            var serv = new ServiceNCM();
            // The file is ensured before the key is read.
            buildIniFile();
            nowKey = serv.readKey();
            txtReg.Text = nowKey;
        }



        /// <summary>
        /// 如果配置文件不存在，生成配置文件
        /// </summary>
        private void buildIniFile()
        {
            var serv = new ServiceNCM();
            if (!File.Exists(Directory.GetCurrentDirectory() + @"\setting.ini"))
                serv.buildIniFile();
        }

        private void SaveKey(object sender, EventArgs e)
        {
            bool newkey = ReplaceText(txtReg.Text);

            if (newkey == true)
            {
                MessageBox.Show("新版本重新启动绑定设备");
                // The app restarts only after the file has been rewritten.
                Application.Restart();
            }
            else
            {
                MessageBox.Show("请关闭程序，删掉Setting.ini中的授权码，方便下次注册\r\n请联系作者重新授权");
                // Opens the file with its associated program so the user can edit it by hand.
                Process.Start(Directory.GetCurrentDirectory() + @"\setting.ini");
                return;
            }
        }

        /// <summary>
        /// Replaces every occurrence of nowKey, writes the result to setting2.ini, and copies that
        /// over setting.ini; any exception returns false.
        /// </summary>
        private bool ReplaceText(string newKey)
        {
            try
            {
                StreamReader sr = new StreamReader(Directory.GetCurrentDirectory() + @"\setting.ini", Encoding.UTF8);
                string content = sr.ReadToEnd();
                content = content.Replace(nowKey, newKey);
                StreamWriter sw = new StreamWriter(Directory.GetCurrentDirectory() + @"\setting2.ini", false, Encoding.UTF8);
                sw.Write(content);
                sw.Flush();
                sw.Close();
                //关闭读写器
                sr.Close();
                //覆盖原文件
                File.Copy(Directory.GetCurrentDirectory() + @"\setting2.ini", Directory.GetCurrentDirectory() + @"\setting.ini", true);
                //删临时文件
                File.Delete(Directory.GetCurrentDirectory() + @"\setting2.ini");
                return true;
            }
            catch
            {
                return false;
            }
        }
        #region 扩展
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.txtReg = new System.Windows.Forms.TextBox();
            this.btnReg = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtReg
            // 
            this.txtReg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReg.Location = new System.Drawing.Point(100, 26);
            this.txtReg.Name = "txtReg";
            this.txtReg.Size = new System.Drawing.Size(341, 21);
            this.txtReg.TabIndex = 0;
            this.txtReg.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btnReg
            // 
            this.btnReg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.btnReg.Location = new System.Drawing.Point(228, 72);
            this.btnReg.Name = "btnReg";
            this.btnReg.Size = new System.Drawing.Size(87, 40);
            this.btnReg.TabIndex = 1;
            this.btnReg.Text = "绑定设备";
            this.btnReg.UseVisualStyleBackColor = true;
            this.btnReg.Click += new System.EventHandler(this.SaveKey);
            // 
            // GetRegCode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(522, 124);
            this.Controls.Add(this.btnReg);
            this.Controls.Add(this.txtReg);
            this.Name = "GetRegCode";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "请联系禹华华授权";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private IContainer components = null;

        private TextBox txtReg;
        private Button btnReg;
        #endregion
    }
}
