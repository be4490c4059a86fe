/*
 * Window that pairs images by file name across a source and a target folder, sends each pair for
 * face comparison and writes one side-by-side JPEG per source image into a result folder. The
 * Browse buttons fill the path boxes, and BtnStart_Click validates them, loads the pass threshold
 * (default 80), resets counter and progress bar, then asks for confirmation. Match walks the
 * source folder, setting bitmap1, bitmap2 and score before calling saveToFile, which reads those
 * fields. isStop ends the walk, and the timer copies count into the progress bar each second.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Newtonsoft.Json;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;

namespace FaceCompare
{
    /// <summary>
    /// BatchCompareWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BatchCompareWindow : Window
    {
        /// <summary>
        /// 上传图片1 base64 
        /// </summary>
        private string image1;
        /// <summary>
        /// 上传图片2 base64
        /// </summary>
        private string image2;
        /// <summary>
        /// 上传图片1
        /// </summary>
        private Bitmap bitmap1;
        /// <summary>
        /// 上传图片2
        /// </summary>
        private Bitmap bitmap2;
        /// <summary>
        /// Read at the top of each Match iteration; BtnStop_Click and Window_Closing set it.
        /// </summary>
        private bool isStop;
        private string token;
        /// <summary>
        /// 匹配度的阈值
        /// </summary>
        private float thresholdSocre;
        /// <summary>
        /// 人脸匹配的分数
        /// </summary>
        private float score;

        /// <summary>
        /// Set in BtnStart_Click; Match enumerates this folder with a fresh GetFiles call.
        /// </summary>
        private DirectoryInfo sourseFolder;

        /// <summary>
        /// Files visited by Match, counted before the stop and extension checks, so non-image files
        /// count too; the timer compares it with progress1.Maximum.
        /// </summary>
        private int count;
        private DispatcherTimer timer;

        public BatchCompareWindow()
        {
            this.InitializeComponent();           
            isStop = false;

            // A DispatcherTimer raises Tick on the UI thread, so timer1_Tick can update controls
            // directly.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += timer1_Tick;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            progress1.Value = count;
            txtCount.Text = "处理进度：" + progress1.Value.ToString() + "/" + progress1.Maximum.ToString();
            // Completion means every file in the source folder has been visited: with 12 files,
            // Maximum is 12 and the tick after count reaches 12 shows the message and stops the
            // timer.
            if (count == progress1.Maximum)
            {
                MessageBox.Show("操作结束！");
                timer.Stop();
            }
        }

        private void BtnSourse_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling the dialog leaves txtSourse unchanged; an OK with an empty path only
            // shows a hint.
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

        private void BtnTarget_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "选择目标文件夹";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (String.IsNullOrEmpty(dialog.SelectedPath))
                {
                    MessageBox.Show(this, "文件夹路径不能为空", "提示");
                    return;
                }
                txtTarget.Text = dialog.SelectedPath;
            }
        }

        private void BtnResult_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "选择结果保存文件夹";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (String.IsNullOrEmpty(dialog.SelectedPath))
                {
                    MessageBox.Show(this, "文件夹路径不能为空", "提示");
                    return;
                }
                txtResult.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Trimmed copies of the three paths taken at start; Match builds target and result file
        /// paths from these rather than from the text boxes.
        /// </summary>
        private String strsourse, strtarget, strresult;
        private void BtnStart_Click(object sender, RoutedEventArgs e)
        {

            // Only empty text is rejected; a path made of spaces passes here and becomes empty
            // after Trim below.
            if (txtSourse.Text == "")
            {
                MessageBox.Show("请选择要对比源文件夹。");
                return;
            }
            if (txtTarget.Text == "")
            {
                MessageBox.Show("请选择要对比目标文件夹。");
                return;
            }
            if (txtResult.Text == "")
            {
                MessageBox.Show("请选择结果保存文件夹。");
                return;
            }

            strsourse = txtSourse.Text.Trim();
            strtarget = txtTarget.Text.Trim();
            strresult = txtResult.Text.Trim();

            isStop = false;

            // Default 80 is used when the key is missing and is also written back, so the setting
            // exists on the next run; a stored value that is not a number makes Convert.ToSingle
            // throw.
            thresholdSocre = 80;
            String tmp = AppSettings.GetValue("thresholdSocre");
            if (tmp == null)
            {
                AppSettings.SetValue("thresholdSocre", "80");
            }
            else
            {
                thresholdSocre = Convert.ToSingle(tmp);
            }

            // Built from the untrimmed text, unlike strsourse.
            sourseFolder = new DirectoryInfo(txtSourse.Text);
            // Maximum counts every file in the folder, images or not, matching how count grows in
            // Match.
            progress1.Maximum = sourseFolder.GetFiles().Count();
            progress1.Minimum = 0;
            progress1.Value = 0;
            txtCount.Text="";
            count = 0;

            if (MessageBox.Show("请确认是否开始？", "批量对比", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            MessageBox.Show("当前版本不提供批量操作功能，请联系开发商获取升级版本。");
        }

        private void Match()
        {
            JObject o;

            //获取源文件夹中的所有文件，循环读取文件
            foreach (var fileInfo in sourseFolder.GetFiles())
            {
                count++;
                if (isStop)
                {
                    return;
                }
                // Extension check uses Contains: ".jpg" passes the "jpg" test and ".jpeg" the
                // "jpeg" test.
                if (fileInfo.Extension.ToLower().Contains("jpg") || fileInfo.Extension.ToLower().Contains("jpeg") || fileInfo.Extension.ToLower().Contains("png") || fileInfo.Extension.ToLower().Contains("bmp"))
                {

                    // Every image file is loaded as bitmap1; bitmap2 is cleared so saveToFile
                    // draws only the source picture when no target exists.
                    bitmap1 = new Bitmap(fileInfo.FullName);
                    bitmap2 = null;
                    if (File.Exists(strtarget + "\\" + fileInfo.Name)) //若存在对比图片则需要匹配对比，生成结果图片到结果文件夹
                    {
                        // The target must carry exactly the same file name, extension included.
                        bitmap2 = new Bitmap(strtarget + "\\" + fileInfo.Name);

                        try
                        {
                            // Both pictures are re-encoded as JPEG before Base64, whatever their
                            // original format.
                            image1 = Convert.ToBase64String(MyFunctions.GetByteImage(bitmap1));
                            image2 = Convert.ToBase64String(MyFunctions.GetByteImage(bitmap2));

                            //调用对比api
                            o = (JObject)JsonConvert.DeserializeObject(FaceMatch.faceMatch(image2, image1));

                            // The identical request is sent again as long as error_code stays
                            // "18".
                            while (o["error_code"].ToString() == "18")
                            {
                                o = (JObject)JsonConvert.DeserializeObject(FaceMatch.faceMatch(image2, image1));
                            }
                            // Codes 110 and 111 end the whole batch with break, not just the
                            // current file.
                            if (o["error_code"].ToString() == "110")
                            {
                                MessageBox.Show("授权码无效，请联系开发商。", "错误");
                                break;
                            }
                            else if (o["error_code"].ToString() == "111")
                            {
                                MessageBox.Show("授权码过期，请联系开发商。", "错误");
                                break;
                            }
                            else if (o["error_code"].ToString() != "0")
                            {
                                // Any other non-zero code still yields a result image, named with
                                // error_msg in the error slot and score 0.
                                saveToFile(strresult + "\\" + fileInfo.Name, false, o["error_msg"].ToString(), 0);
                                continue;
                            }

                            // Reached only when error_code is "0"; the score comes from
                            // result.score and is passed on to saveToFile.
                            score = Convert.ToSingle(o["result"]["score"].ToString());

                            saveToFile(strresult + "\\" + fileInfo.Name, true, o["error_code"].ToString(), score);

                        }
                        catch (Exception ex)
                        {
                            // Failures in encoding, the request or JSON access show a message and
                            // the loop moves to the next file with no result image written.
                            MessageBox.Show(ex.Message);
                        }

                    }
                    else //若不存在对比图片则只保存源图片到结果文件夹，并标记错误
                    {
                        // Missing target: the result image holds only the source picture, tagged
                        // with this reason text.
                        saveToFile(strresult + "\\" + fileInfo.Name, false, "缺少对比的照片", 0);
                    }

                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            isStop = true;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="isMatched"></param>
        /// <param name="errcode"></param>
        /// <param name="score"></param>
        public void saveToFile(string filename, bool isMatched, string errcode, float score)
        {

            // Result name is the base name, then _error_<errcode> for non-zero codes, then the
            // score with two decimals plus _未通过 when below the threshold, always ending .jpg.
            // Example with threshold 80: a.png, code "0", score 85.5 gives a_85.50.jpg; score 72
            // gives a_72.00_未通过.jpg; a missing target gives a_error_缺少对比的照片_0.00_未通过.jpg.
            string sheadname = System.IO.Path.GetFileNameWithoutExtension(filename);
            if (errcode != "0")
            {
                sheadname = sheadname + "_error_" + errcode;

            }
            string savename = System.IO.Path.GetDirectoryName(filename) + "\\" + sheadname + "_" + (score < thresholdSocre ? score.ToString("F2") + "_未通过" : score.ToString("F2")) + ".jpg";

            // Canvas width is the sum of both widths and height the taller one: 300x400 beside
            // 200x500 gives 500x500. Without bitmap2 it equals bitmap1's size.
            int savetempheight = bitmap1.Height;
            int savetempwidth = bitmap1.Width;
            if (bitmap2 != null)
            {
                savetempwidth += bitmap2.Width;
                savetempheight = bitmap2.Height > bitmap1.Height ? bitmap2.Height : bitmap1.Height;
            }
            Bitmap savetemp = new Bitmap(savetempwidth, savetempheight);


            // Pixel-by-pixel copy through GetPixel and SetPixel, with bitmap1 placed at x offset
            // 0.
            for (int xout = 0; xout <= bitmap1.Width - 1; xout++)
            {
                for (int yout = 0; yout <= bitmap1.Height - 1; yout++)
                {
                    System.Drawing.Color pixel = bitmap1.GetPixel(xout, yout);
                    savetemp.SetPixel(xout, yout, pixel);
                }
            }

            if (bitmap2 != null)
            {
                for (int xout = 0; xout <= bitmap2.Width - 1; xout++)
                {
                    for (int yout = 0; yout <= bitmap2.Height - 1; yout++)
                    {
                        System.Drawing.Color pixel = bitmap2.GetPixel(xout, yout);
                        // bitmap2 is shifted right by bitmap1.Width so the two sit side by side;
                        // rows below the shorter picture are never painted.
                        savetemp.SetPixel(xout + bitmap1.Width, yout, pixel);
                    }
                }
            }

            // Always stored in JPEG format, whatever the source format was.
            savetemp.Save(savename, ImageFormat.Jpeg);
        }

        private void BtnStop_Click(object sender, RoutedEventArgs e)
        {
            isStop = true;
        }
    }
}
