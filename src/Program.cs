using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
 
namespace test
{
    class Program
    {
        static void Main(string[] args)
        {
            bool ooi;
            string url = Environment.GetEnvironmentVariable("UPDATE_URL") ?? "https://updates.example/chatclient/";
 
            Mutex m = new Mutex(true, "WIA_DIO_COM", out ooi);
 
            if (ooi == true)
            {
                try
                {
                    WebRequest req = WebRequest.Create(url + "version.txt");
                    WebResponse resp = req.GetResponse();
                    StreamReader sr = new StreamReader(resp.GetResponseStream());
                    string check = sr.ReadLine();
                    sr.Close();
                    
                    int locVer = Convert.ToInt32(File.ReadAllText("version.txt").Replace("V", "").Replace(".", ""));
                    int srvVer = Convert.ToInt32(check.Replace("V", "").Replace(".", ""));
                    Console.WriteLine(locVer);
                    Console.Write(check);
                    
                    if (locVer < srvVer)
                    {
                        WebClient wc = new WebClient();
                        wc.DownloadFile(url + "autoupdater.exe", "autoupdater.temp");
                        MessageBox.Show(string.Format("업데이트 할 항목들이 있습니다.\r\n 현재버젼 : {0} 최신버젼 : {1}", File.ReadAllText("version.txt"), check), " 업데이트 발견. ", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        WebClient lwc = new WebClient();
                        lwc.DownloadFile(url + "version.txt", "version.temp");
                        File.Delete("version.txt");
                        File.Delete("autoupdater.exe");
                        File.Move("version.temp", "version.txt");
                        File.Move("autoupdater.temp", "autoupdater.exe");

                        Process SS = new Process();
                        SS.StartInfo.UseShellExecute = true;
                        SS.StartInfo.FileName = "autoupdater.exe";
                        SS.StartInfo.CreateNoWindow = true;
                        SS.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        try
                        {
                            SS.Start();
                        }

                        catch
                        {
                            MessageBox.Show("업데이트 파일을 찾을 수 없거나 엑세스할 수 없습니다.", "에러", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        }
                    }
                }
                catch
                {
            
                    MessageBox.Show("에러! 관리자 권한으로 실행했는지 확인하여주세요");
                }
                m.ReleaseMutex();
            }
 
            else // 이미 실행중이면
            {
                return;
            }
        }
    }
}
