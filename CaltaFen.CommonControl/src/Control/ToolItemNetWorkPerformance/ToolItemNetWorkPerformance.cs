/*
 * Indicator that periodically times an HTTP download from Url and paints a coloured dot and the
 * resulting speed. A UI-thread timer calls Measure, which hands the download to the thread pool.
 * The worker tries LevelOnePacketSize first and falls back to LevelTwoPacketSize if that fails. It
 * posts the result back with BeginInvoke, so _speed is written only on the UI thread. Measuring
 * starts when the handle is created, the timer stops when the handle is destroyed, and a flag
 * keeps at most one measurement running.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace CaltaFen.CommonControl.Control.ToolItemNetWorkPerformance
{
    /// <summary>
    /// 网速控件：每隔 Interval 毫秒从 Url 下载一段数据（LevelOnePacketSize KB），按所用时间算出
    /// 网速并显示；第一段下载失败时改用较小的 LevelTwoPacketSize KB 再测一次，两次都失败则显示
    /// 网络断开。
    /// </summary>
    public class ToolItemNetWorkPerformance : System.Windows.Forms.Control
    {
        private readonly System.Windows.Forms.Timer _timer;
        /// <summary>
        /// 1 while a measurement runs, 0 otherwise; changed only through Interlocked so the
        /// check-and-set in Measure is atomic.
        /// </summary>
        private int _measuring;
        /// <summary>
        /// Speed in KB/s; -1 means no reading yet or both attempts failed.
        /// </summary>
        private double _speed = -1;

        public ToolItemNetWorkPerformance()
        {
            Size = new Size(130, 18);
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            BackColor = Color.Transparent;
            // Runs before _timer is created, which is why the Interval setter checks for null.
            Interval = 30 * 1000;
            LevelOnePacketSize = 20;
            LevelTwoPacketSize = 10;
            _timer = new System.Windows.Forms.Timer();
            _timer.Tick += (s, e) => Measure();
        }

        /// <summary>
        /// 测速下载的地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 测速间隔（毫秒）
        /// </summary>
        public int Interval
        {
            get { return _interval; }
            set
            {
                _interval = value;
                // Timer.Interval rejects values below 1, so zero or negative values are only
                // stored; OnHandleCreated then falls back to 30 seconds.
                if (_timer != null && value > 0)
                {
                    _timer.Interval = value;
                }
            }
        }
        private int _interval;

        /// <summary>
        /// 第一次测速下载的数据量（KB）
        /// </summary>
        public int LevelOnePacketSize { get; set; }

        /// <summary>
        /// 第一次失败后测速下载的数据量（KB）
        /// </summary>
        public int LevelTwoPacketSize { get; set; }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // No timer and no network traffic in the designer.
            if (DesignMode)
            {
                return;
            }
            _timer.Interval = Interval > 0 ? Interval : 30 * 1000;
            _timer.Start();
            // Takes a first reading at once instead of waiting a full interval.
            Measure();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            _timer.Stop();
            base.OnHandleDestroyed(e);
        }

        private void Measure()
        {
            // When a download is slow, later ticks return here instead of piling up.
            if (string.IsNullOrEmpty(Url) || Interlocked.Exchange(ref _measuring, 1) == 1)
            {
                return;
            }
            string url = Url;
            // Copied on the UI thread so the worker doesn't read properties that may change while
            // it runs.
            int one = LevelOnePacketSize, two = LevelTwoPacketSize;
            ThreadPool.QueueUserWorkItem(delegate
            {
                double speed = MeasureSpeed(url, one);
                if (speed < 0)
                {
                    speed = MeasureSpeed(url, two);
                }
                // Cleared before posting, so the next tick can measure even if posting fails.
                Interlocked.Exchange(ref _measuring, 0);
                try
                {
                    // The control may have closed during the download. The catch covers the handle
                    // going away between this check and BeginInvoke.
                    if (IsHandleCreated && !IsDisposed)
                    {
                        BeginInvoke(new MethodInvoker(delegate
                        {
                            _speed = speed;
                            Invalidate();
                        }));
                    }
                }
                catch (InvalidOperationException)
                {
                }
            });
        }

        /// <summary>
        /// 下载 packetKb KB，返回 KB/s；失败返回 -1
        /// </summary>
        private static double MeasureSpeed(string url, int packetKb)
        {
            if (packetKb <= 0)
            {
                return -1;
            }
            int wanted = packetKb * 1024;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // Requests only the first packetKb KB: 20 KB asks for bytes 0–20479.
                request.AddRange(0, wanted - 1);
                request.Timeout = 10000;
                request.ReadWriteTimeout = 10000;
                // Timing starts before GetResponse, so connection time and server delay count
                // toward the speed.
                Stopwatch watch = Stopwatch.StartNew();
                int total = 0;
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    byte[] buffer = new byte[4096];
                    int read;
                    // Stops at the wanted size even if the server ignores the range.
                    while (total < wanted && (read = stream.Read(buffer, 0, Math.Min(buffer.Length, wanted - total))) > 0)
                    {
                        total += read;
                    }
                }
                watch.Stop();
                if (total == 0)
                {
                    return -1;
                }
                // At least 1 ms, so a near-instant read cannot divide by zero. Example: 20480
                // bytes in 0.5 s gives 20480 / 1024 / 0.5 = 40 KB/s.
                double seconds = Math.Max(watch.Elapsed.TotalSeconds, 0.001);
                return total / 1024.0 / seconds;
            }
            catch (WebException)
            {
                return -1;
            }
            catch (IOException)
            {
                return -1;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color color;
            string text;
            if (_speed < 0)
            {
                color = Color.Gray;
                // While the timer runs, having no speed reads as disconnected; with the timer
                // stopped, only the plain caption shows.
                text = _timer.Enabled ? "网络断开" : "网速";
            }
            else
            {
                // Green from 100 KB/s, orange from 20, red below that. From 1024 KB/s the figure
                // switches to MB/s, so 1536 shows 网速:1.5MB/s.
                color = _speed >= 100 ? Color.Green : (_speed >= 20 ? Color.Orange : Color.Red);
                text = _speed >= 1024 ? string.Format("网速:{0:0.0}MB/s", _speed / 1024) : string.Format("网速:{0:0.0}KB/s", _speed);
            }
            // At the default height of 18 the dot is 10 wide, drawn at y = 4, and the text starts
            // at x = 16.
            int d = Math.Min(10, Height - 4);
            using (Brush brush = new SolidBrush(color))
            {
                e.Graphics.FillEllipse(brush, 2, (Height - d) / 2, d, d);
            }
            TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(d + 6, 0, Width - d - 6, Height), ForeColor,
                                  TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
