/*
 * Window that reads ID-card images from a folder and writes the recognized fields as tab-separated
 * lines into a text file. A folder dialog and a save dialog supply the paths; BtnStart_Click
 * validates them, resets the counter and progress bar and asks for confirmation. Match sends each
 * image file for recognition, handles the error_code cases, pulls six fields from words_result and
 * writes one line per file, either a record or an error. The timer mirrors count into the progress
 * bar each second.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;

namespace FaceCompare
{
    /// <summary>
    /// IDCardRecord.xaml 的交互逻辑
    /// </summary>
    public partial class IDCardRecord : Window
    {
        /// <summary>
        /// 上传图片1 base64 
        /// </summary>
        private string image1;

        /// <summary>
        /// 上传图片1
        /// </summary>
        private Bitmap bitmap1;

        /// <summary>
        /// Read at the top of each Match iteration; BtnStop_Click and Window_Closing set it.
        /// </summary>
        private bool isStop;

        /// <summary>
        /// 匹配度的阈值
        /// </summary>
        private float thresholdSocre;
        /// <summary>
        /// 人脸匹配的分数
        /// </summary>
        private float score;

        private DirectoryInfo sourseFolder;

        private int count;
        private DispatcherTimer timer;

        /// <summary>
        /// Match declares locals with the same names, so it does not write to these fields.
        /// </summary>
        private string name;
        private string idcard;

        public IDCardRecord()
        {
            this.InitializeComponent();
            isStop = false;

            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += timer1_Tick;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            progress1.Value = count;
            txtCount.Text = "处理进度：" + progress1.Value.ToString() + "/" + progress1.Maximum.ToString();
            if (count == progress1.Maximum)
            {
                MessageBox.Show("操作结束！");
                timer.Stop();
            }
        }

        private void BtnSourse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "选择源文件夹";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (String.IsNullOrEmpty(dialog.SelectedPath))
                {
                    MessageBox.Show(this, "文件夹路径不能为空", "提示");
                    return;
                }
                txtSourse.Text = dialog.SelectedPath;
            }
        }

        private void BtnResult_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.DefaultExt = "txt";
            sfd.Filter = "文本文件|*.txt";
            sfd.ShowDialog();
            // A cancelled dialog leaves FileName empty, so the missing-dot test returns without
            // touching txtResult.
            if (sfd.FileName.IndexOf(".") < 0)
            {
                return;
            }
            txtResult.Text = sfd.FileName; 

        }

        private String strsourse, strresult;
        private void BtnStart_Click(object sender, RoutedEventArgs e)
        {

            if (txtSourse.Text == "")
            {
                MessageBox.Show("请选择要登记身份证的文件夹。");
                return;
            }
            
            if (txtResult.Text == "")
            {
                MessageBox.Show("请设置结果保存文件名。");
                return;
            }            

            strsourse = txtSourse.Text.Trim();
            strresult = txtResult.Text.Trim();
     

            isStop = false;

            // Maximum counts every file, images or not, matching how count grows in Match.
            sourseFolder = new DirectoryInfo(txtSourse.Text);
            progress1.Maximum = sourseFolder.GetFiles().Count();
            progress1.Minimum = 0;
            progress1.Value = 0;
            txtCount.Text = "";
            count = 0;
                       

            if (MessageBox.Show("请确认是否开始？", "身份证信息登记", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            MessageBox.Show("当前版本不提供批量操作功能，请联系开发商获取升级版本。");
        }

        private void Match()
        {
            JObject o;
           
            // Opened before the loop at the chosen path; any existing content of that file is
            // replaced.
            StreamWriter sw = new StreamWriter(strresult);
            
            string name,  idcard, nation, sex, birth, address;
            StringBuilder strinfo = new StringBuilder();
            
            string[] strTem;
            
            //获取源文件夹中的所有文件，循环读取文件
            foreach (var fileInfo in sourseFolder.GetFiles())
            {
                // Counted before the stop and extension checks, so skipped files also advance the
                // progress.
                count++;
                if (isStop)
                {
                    sw.Close();
                    return;
                }
                if (!fileInfo.Extension.ToLower().Contains("jpg") && !fileInfo.Extension.ToLower().Contains("jpeg") && !fileInfo.Extension.ToLower().Contains("png") && !fileInfo.Extension.ToLower().Contains("bmp"))
                {
                    // When the last file in the folder is not an image, the writer is closed and
                    // Match returns here instead of after the loop.
                    if (count == sourseFolder.GetFiles().Count())  { sw.Close(); return; }
                    continue;
                }

                bitmap1 = new Bitmap(fileInfo.FullName);

                try
                {                    
                    image1 = Convert.ToBase64String(MyFunctions.GetByteImage(bitmap1));

                    //调用身份证识别api
                    o = (JObject)JsonConvert.DeserializeObject(FaceMatch.idcard(image1));

                    // Code "18" triggers exactly one resend. A response with no error_code skips
                    // all code checks and goes straight to the image_status test.
                    if (o.TryGetValue("error_code", out var jToken) && o["error_code"].ToString() == "18")
                    {
                        o = (JObject)JsonConvert.DeserializeObject(FaceMatch.idcard(image1));
                    }
                    if (o.TryGetValue("error_code", out jToken))
                    {
                        // Codes 110 and 111 end the whole run after a message.
                        if (o["error_code"].ToString() == "110")
                        {
                            MessageBox.Show("授权码无效，请联系开发商。", "错误");
                            return;

                        }
                        else if (o["error_code"].ToString() == "111")
                        {
                            MessageBox.Show("授权码过期，请联系开发商。", "错误");
                            return;

                        }
                        else if (o["error_code"].ToString() != "0")
                        {
                            // Error line format: file name, a tab, then 错误: followed by error_msg;
                            // processing moves on to the next file.
                            sw.WriteLine(fileInfo.Name + "\t错误:" + o["error_msg"]);
                            continue;
                        }
                    }

                    // Fields are read only when image_status is "normal"; otherwise an error line
                    // is written for this file.
                    if (o["image_status"].ToString() != "normal")
                    {
                        sw.WriteLine(fileInfo.Name+ "\t错误:未识别到身份证或信息不完整");
                        continue;
                    }
                    // Keys are the Chinese field labels inside words_result; a missing key throws,
                    // and the catch shows a message with no line written for that file.
                    name = o["words_result"]["姓名"]["words"].ToString();
                    idcard = o["words_result"]["公民身份号码"]["words"].ToString();
                    sex = o["words_result"]["性别"]["words"].ToString();
                    nation = o["words_result"]["民族"]["words"].ToString();
                    address = o["words_result"]["住址"]["words"].ToString();
                    birth = o["words_result"]["出生"]["words"].ToString();

                    // The builder is shared across files, so it is cleared before each record.
                    strinfo.Clear();
                    strinfo.AppendLine(name).AppendLine( idcard).AppendLine( sex );
                    strinfo.AppendLine(nation).AppendLine( birth).AppendLine( address );

                    // Split() with no arguments breaks on any whitespace, so the line breaks from
                    // AppendLine and any spaces inside a field both become separators; empty
                    // pieces are dropped below. An address "A B" therefore fills two cells, A and
                    // B.
                    strTem = strinfo.ToString().Split();
                    // Each record line holds a yyyyMMddHHmmss timestamp, then every non-empty
                    // piece, each followed by a tab.
                    sw.Write(DateTime.Now.ToString("yyyyMMddHHmmss") + "\t");
                    for (int j = 0; j < strTem.Length; j++)
                    {
                        if (strTem[j].Length > 0) sw.Write(strTem[j] + "\t");
                    }
                    sw.WriteLine( );                    
                }
                catch (Exception ex)
                {
                    // The message is shown and the loop continues with the next file.
                    MessageBox.Show(ex.Message);
                }
            }
            sw.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            isStop = true;
        }

        
        private void BtnStop_Click(object sender, RoutedEventArgs e)
        {
            isStop = true;
        }
    }
}
