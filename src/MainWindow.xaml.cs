/*
 * Code-behind for the search window, which queries a local SQLite table of magnet and torrent
 * records and shows them in a GridView. The constructor prepares a tray icon, the source list and
 * the database, then ensures the IMDBIG table exists. A search copies matching rows into newItems
 * as a 31-column string grid whose column order follows the SELECT list, and ShowSource rebuilds
 * the list's columns and shows only the rows of one source. Sorting reorders newItems and re-runs
 * ShowSource. Closing hides the window to the tray, and the row commands read fixed indexes of the
 * selected row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DataAccess;

namespace 资源搜索
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private System.Windows.Forms.NotifyIcon NotifyIcon1;

        /// <summary>
        /// List width rounded to whole pixels by adding 0.5 before truncating, so an ActualWidth of
        /// 799.6 gives 800.
        /// </summary>
        private int lstWidth = 0;

        /// <summary>
        /// Row count of the last search; it must equal the first dimension of newItems because
        /// ShowSource loops to it.
        /// </summary>
        private int itemsCount = 0;

        /// <summary>
        /// ShowSource raises it only when it is already non-zero; SetRowColor and
        /// SetSortButtonContent branch on it.
        /// </summary>
        private int clickCol = 0;

        /// <summary>
        /// While false, SetRowColor returns at once.
        /// </summary>
        private bool coloring = false;
        private List<string> paths;
        private string[] icons;
        /// <summary>
        /// Starts with zero rows and 31 columns so sorting or showing a source before any search
        /// yields an empty list.
        /// </summary>
        private string[,] newItems = new string[0, 31];
        /// <summary>
        /// Pairs of a source key, matched against column 0 (UNIONS) of each result row, and a
        /// display label; ShowSource(c) reads pair c - 1, so source numbers start at 1.
        /// </summary>
        private string[,] sourcesItems;

        /// <summary>
        /// 激活窗口API
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        //判断窗口是否最小化。
        static extern bool IsIconic(IntPtr hWnd);

        public MainWindow()
        {
            InitializeComponent();

            // Accepts a server certificate only when the platform reports no SSL policy errors;
            // this callback applies process-wide to WebClient downloads.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

            NotifyIcon1 = new System.Windows.Forms.NotifyIcon();
            NotifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.NotifyIcon1_MouseClick);
            NotifyIcon1.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetExecutingAssembly().Location);
            NotifyIcon1.Text = "资源搜索";
            NotifyIcon1.Visible = true;

            // ActualWidth is only meaningful after layout, hence reading it in Loaded rather than
            // directly in the constructor.
            Loaded += (_, __) =>
            {
                lstWidth = (int)(ResultList.ActualWidth + 0.5);
            };
            this.StateChanged += Window_StateChanged;

            icons = new string[] { "🍂", "🍯", "🍃", "🌲", "🍁", "🍑", "🍒", "🍓", "🍔", "🍗", "🍖", "🍕", "🍰", "🍩", "🍪", "👻", "💋", "👍", "💪", "👏", "🏩", "💯", "💢", "💰", "‼️", "⁉️", "✳️", "❇️", "🔰", "🚸", "🔞", "✝️", "⛔", "🈲", "🆘", "®", "©", "™" };

            // GetDirectory also creates the Music folder if missing; the mu subfolder is only
            // listed when it exists, otherwise paths is empty.
            string str_fileName = GetDirectory("Music");
            string str_strDir = $"{str_fileName}\\mu";
            paths = Directory.Exists(str_strDir) ? Directory.GetFiles(str_strDir).Select(e => $"/Music/mu/{Path.GetFileName(e)}").ToList() : new List<string>();

            sourcesItems = new string[,]
            {
                { "Cili", "Cili磁力" },
                { "Skr", "SkrBT磁力" },
                { "b-byte", "b-byte磁力" },
                { "CAOLIU", "CAOLIU磁力" },
                { "EER", "EER磁力" },
                { "CILIAO", "CILIAO磁力" },
                { "MATOUSOU", "MATOU磁力" },
                { "Imd-bd", "Imd-bd磁力" },
                { "Indexs", "Indexsme磁力" },
                { "Indexst", "Indexst磁力" },
                { "Indexsu", "Indexsu磁力" },
                { "DIGBT", "DIGBT磁力" }
            };

            //打开数据库
            Config.DatabaseNews = "IMDBIG.db";
            // The connection string is set only after the database file is ensured, and
            // CreateTable must run after that because it reads GetConnectionString.
            if (!File.Exists(Config.DatabaseNews))
                Config.CreateDB(Config.DatabaseNews);
            DatabaseHelper.ConnectionString = Config.DataSourceNews;
            CreateTable(null);

        }

        /// <summary>
        /// Any maximized state is forced back to Normal, and the list width is measured again;
        /// minimizing is left alone.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState != WindowState.Minimized)
            {
                if (this.WindowState != WindowState.Normal)
                {
                    this.WindowState = WindowState.Normal;
                    lstWidth = (int)(ResultList.ActualWidth + 0.5);
                }
            }
        }

        /// <summary>
        /// Cancels the close and hides the window instead, so the process keeps running with only
        /// the tray icon; NotifyIcon1_MouseClick brings it back.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if(NotifyIcon1 != null)
                NotifyIcon1.ShowBalloonTip(1000, "", $"程序在后台运行", System.Windows.Forms.ToolTipIcon.Info);
            e.Cancel = true;
            ShowInTaskbar = false;
            Hide();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Shutdown is queued on the dispatcher rather than called inline, so it runs after the
            // current event handler returns.
            Dispatcher.InvokeAsync(() => Application.Current.Shutdown());
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnHide_Click(object sender, RoutedEventArgs e)
        {
            // The fresh CancelEventArgs is discarded, so only the hiding side effects matter here.
            Window_Closing(sender, new CancelEventArgs());
        }

        private void btSort_Click(object sender, RoutedEventArgs e)
        {
            // Always sorts with key index 1, which orders rows by column 4 (UDATE) and then shows
            // source 1.
            SortItems(1);
            SetSortButtonContent(sender);
        }

        private void NotifyIcon1_MouseClick(object sender, EventArgs e)
        {
            ShowInTaskbar = true;
            Show();
            Activate();
        }

        /// <summary>
        /// 实现拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragWindow(object sender, RoutedEventArgs e)
        {
            // DragMove throws when the primary mouse button is not down, so that case is
            // swallowed.
            try
            {
                this.DragMove();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Filters newItems to the rows of source c and rebuilds the ResultList columns and items
        /// from scratch. Values of c above the source count are clamped to the last source. The
        /// matching row indexes are collected into rowIdx first, so rows can be sized exactly to
        /// the n matches.
        /// </summary>
        private void ShowSource(int c)
        {
            if (c > sourcesItems.GetLength(0))
                c = sourcesItems.GetLength(0);
            if (clickCol != 0)
                clickCol += 1;
            int[] keys = new int[itemsCount];
            //获取源编号
            for (int i = 0; i < itemsCount; i++)
            {
                if ((newItems[i, 0] == sourcesItems[c - 1, 0]))
                {
                    keys[i] = 1;
                }
                else
                    keys[i] = 0;
            }
            int[] rowIdx = new int[itemsCount];
            int n = 0;
            for (int i = 0; i < itemsCount; i++)
            {
                if (keys[i] == 1)
                {
                    rowIdx[n++] = i;
                }
            }

            string[,] rows = new string[n, 31];
            for (int k = 0; k < n; k++)
            {
                for (int j = 0; j < 31; j++)
                {
                    rows[k, j] = newItems[rowIdx[k], j];
                }
            }
            ResultList.Items.Clear();
            // Columns are removed from the last to the first so earlier indexes stay valid while
            // removing.
            for (int i = ((GridView)ResultList.View).Columns.Count - 1; i >= 0; i--)
            {
                ((GridView)ResultList.View).Columns.RemoveAt(i);
            }

            // One column per newItems column (31); each binding "[i]" indexes into the ArrayList
            // added for each row below.
            int ncolumns = newItems.GetLength(1);
            for (int i = 0; i < ncolumns; i++)
            {
                GridViewColumn grd = new GridViewColumn();
                
                // Column 0 shows the ICON value (row index 2) as white text in a 24 by 24 bordered
                // cell, with the NAME (index 1) as its tooltip.
                if (i == 0)
                {
                    CornerRadiusConverter cornerRadiusConverter = new CornerRadiusConverter();
                    CornerRadius cornerRadius = (CornerRadius)cornerRadiusConverter.ConvertFromString("2");
                    DataTemplate templ = new DataTemplate();
                    FrameworkElementFactory factoryMain = new FrameworkElementFactory(typeof(Border));
                    factoryMain.SetValue(Border.BackgroundProperty, Brushes.Transparent);
                    factoryMain.SetValue(Border.CornerRadiusProperty, cornerRadius);
                    factoryMain.SetValue(Border.WidthProperty, 24.0);
                    factoryMain.SetValue(Border.HeightProperty, 24.0);
                    factoryMain.SetValue(Border.MarginProperty, new Thickness(1));

                    factoryMain.SetValue(Border.CursorProperty, Cursors.Hand);

                    FrameworkElementFactory factoryText = new FrameworkElementFactory(typeof(TextBlock));
                    factoryText.SetBinding(TextBlock.TextProperty, new Binding("[2]"));
                    factoryText.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                    factoryText.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                    factoryText.SetValue(TextBlock.WidthProperty, 24.0);
                    factoryText.SetValue(TextBlock.HeightProperty, 24.0);
                    factoryText.SetValue(TextBlock.FontSizeProperty, 18.0);
                    factoryText.SetValue(TextBlock.ForegroundProperty, Brushes.White);
                    factoryText.SetValue(TextBlock.CursorProperty, Cursors.Hand);
                    factoryText.SetBinding(TextBlock.ToolTipProperty, new Binding("[1]"));

                    factoryMain.AppendChild(factoryText);

                    templ.VisualTree = factoryMain;

                    grd.Width = 24;
                    grd.CellTemplate = templ;
                }
                else if (i == 1)
                {
                    grd.DisplayMemberBinding = new Binding("[" + i + "]");

                    grd.Width = 300;
                }
                else
                {
                    grd.DisplayMemberBinding = new Binding("[" + i + "]");
                    
                    if (i == 2)
                    {
                        grd.Width = 70;
                    }
                    else
                    {
                        grd.Width = 150;
                    }
                }
                ((GridView)ResultList.View).Columns.Add(grd);
            }

            // Each row becomes an ArrayList because the row commands cast SelectedItem back to
            // ArrayList and read fixed indexes from it.
            for (int j = 0; j < n; j++)
            {
                ArrayList aList = new ArrayList();
                for (int i = 0; i < ncolumns; i++)
                {
                    aList.Add(rows[j, i]);
                }
                ResultList.Items.Add(aList);
            }
        }

        /// <summary>
        /// Builds a new string grid whose row i is source row idx[i], keeping all columns. Returns
        /// null when more indexes than rows are given; with idx {2, 0} on a 3-row grid the result
        /// holds rows 2 and 0 in that order.
        /// </summary>
        private static Array SortRows(Array arrSrc, int[] idx)
        {
            int c = idx.Length, n = arrSrc.GetLength(0);
            if (c > n) return null;
            Array arr = new string[c, arrSrc.GetLength(1)];
            for (int i = 0; i < c; i++)
            {
                for (int j = 0; j < arrSrc.GetLength(1); j++)
                    arr.SetValue(arrSrc.GetValue(idx[i], j), i, j);
            }
            return arr;
        }

        /// <summary>
        /// Applies a Gainsboro or White background to the last item of ResultList, taken as a
        /// Border, based on the integer passed as sender. Tags of 1045 or more and multiples of 31
        /// get Gainsboro. Otherwise, with clickCol at 0 the tag's parity decides, else the parity
        /// of tag / 31; tag 40 gives Gainsboro in the first case and White in the second, since 40
        /// / 31 is 1. The Tag of the Border records true only for White.
        /// </summary>
        private void SetRowColor(object sender)
        {
            if (coloring == false)
                return;
            int tag = (int)sender;
            Border grd = ResultList.Items[ResultList.Items.Count - 1] as Border;
            if (tag >= 1045)
            {
                grd.Background = Brushes.Gainsboro;
                grd.Tag = false;
                return;
            }
            if (tag % 31 == 0)
            {
                grd.Background = Brushes.Gainsboro;
                grd.Tag = false;
            }
            else if (clickCol == 0)
            {
                if (tag % 2 == 0)
                {
                    grd.Background = Brushes.Gainsboro;
                    grd.Tag = false;
                }
                else
                {
                    grd.Background = Brushes.White;
                    grd.Tag = true;
                }
            }
            else
            {
                if ((tag / 31) % 2 == 0)
                {
                    grd.Background = Brushes.Gainsboro;
                    grd.Tag = false;
                }
                else
                {
                    grd.Background = Brushes.White;
                    grd.Tag = true;
                }
            }
        }

        /// <summary>
        /// IF NOT EXISTS makes this a no-op on later starts; TAGS_KEY is the primary key, so
        /// inserting a duplicate key fails.
        /// </summary>
        private void CreateTable(object sender)
        {
            //创建table
            DatabaseHelper.ExecuteCommand("CREATE TABLE IF NOT EXISTS \"IMDBIG\" (\"UDATE\" text(32) NOT NULL,\"ICON\" text(32) NOT NULL,\"NAME\" text(63) NOT NULL,\"SIZE\" text(32),\"EDIT\" text(16),\"DATA_COUNT\" text(16),\"UPDATE_TIME\" text(32) NOT NULL,\"TAGS_KEY\" text(191) NOT NULL,\"TORRENT\" text(191),\"MAGNET\" text(255) NOT NULL,\"UNIONS\" text(192) NOT NULL,\"DETAILS\" nchar NOT NULL,\"HREFS\" nchar NOT NULL,\"FILE_COUNT\" INTEGER,\"FILE_SIZE\" text(191),\"STATUS\" text(32),\"PATH\" text(191),\"DOWNLOAD\" INTEGER,\"D_YY\" INTEGER,\"D_MA\" INTEGER,\"D_DD\" INTEGER,\"D_HH\" INTEGER,\"D_QQ\" INTEGER,\"D_WW\" INTEGER,\"K_CODE\" INTEGER,\"K_NAME\" INTEGER,\"K_GROUPS\" INTEGER,\"K_FLAGS\" INTEGER,\"K_ITEMS\" INTEGER,\"K_XC\" INTEGER,\"K_TYPE\" INTEGER,\"K_EDIT\" INTEGER,\"K_MB\" INTEGER,PRIMARY KEY(TAGS_KEY));", DatabaseHelper.GetConnectionString());
        }

        /// <summary>
        /// Encodes each UTF-16 code unit as %u followed by four hex digits, high byte first;
        /// Encoding.Unicode is little-endian, hence the swapped byte order. "A" becomes "%u0041".
        /// </summary>
        public static string Escape(string s)
        {
            StringBuilder sb = new StringBuilder();
            byte[] ba = Encoding.Unicode.GetBytes(s);
            for (int i = 0; i < ba.Length; i += 2)
            {
                sb.Append(@"%u");
                sb.Append(ba[i + 1].ToString("X2"));
                sb.Append(ba[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reverses Escape: the last two hex digits are the low byte, placed first for the
        /// little-endian decoder, so "%u0041" becomes "A". Text that does not match the %uXXXX
        /// pattern passes through unchanged.
        /// </summary>
        public static string UnEscape(string s)
        {
            UnicodeEncoding ue = new UnicodeEncoding();
            string str = Regex.Replace(s, "%u[0-9A-Fa-f]{4}",
            new MatchEvaluator(x =>
            {
                return ue.GetString(new byte[]
                {
                Convert.ToByte(x.Value.Substring(4,2),16),
                Convert.ToByte(x.Value.Substring(2,2),16)
                });
            }));
            return str;
        }

        private void tKey_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape in the search box quits the application rather than hiding it to the tray.
            if (e.Key == Key.Escape)
                btnClose_Click(null, null);
        }

        /// <summary>
        /// Returns a folder path under the current working directory, creating it when missing. A
        /// creation failure is only shown as a warning, and the path is still returned.
        /// </summary>
        private string GetDirectory(string str)
        {
            string str_dir = Directory.GetCurrentDirectory();
            string str_fileName = $"{str_dir}\\{str}";
            try
            {
                if (!Directory.Exists(str_fileName))
                    Directory.CreateDirectory(str_fileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            return str_fileName;
        }

        private void SetSortButtonContent(object sender)
        {
            Button btn = sender as Button;
            // The arrow follows clickCol modulo 3, so values 0, 1 and 2 map to the three glyphs in
            // turn.
            switch (clickCol % 3)
            {
                case 0:
                    btn.Content = "↧";
                    break;
                case 1:
                    btn.Content = "↥";
                    break;
                case 2:
                    btn.Content = "↕";
                    break;
            }
        }

        /// <summary>
        /// Orders row indexes by the string in the key column chosen from {1, 4, 5, 6, 7, 3} at
        /// position idx, descending; ties keep their earlier order through the secondary index key.
        /// Comparison is by string, so "9" sorts above "10". The reordered grid replaces newItems,
        /// and the same idx then picks the source to show.
        /// </summary>
        private void SortItems(int idx)
        {
            var values = from i in Enumerable.Range(0, newItems.GetLength(0))
                         orderby newItems[i, new[] { 1, 4, 5, 6, 7, 3 }[idx]] descending, i ascending
                         select i;
            int[] dataIdx = values.ToArray();
            newItems = (string[,])SortRows(newItems, dataIdx);
            ShowSource(idx);
        }

        private void btSearch_Click(object sender, RoutedEventArgs e)
        {
            // The SELECT order fixes every index used elsewhere: 1 NAME, 2 ICON, 9 TORRENT, 10
            // MAGNET, 11 HREFS. The key is trimmed and wrapped in % for a substring LIKE match, so
            // an empty box matches every row.
            DataTable table = DatabaseHelper.ExecuteDataTable("SELECT UNIONS, NAME, ICON, SIZE, UDATE, EDIT, DATA_COUNT, UPDATE_TIME, TAGS_KEY, TORRENT, MAGNET, HREFS, DETAILS, FILE_COUNT, FILE_SIZE, STATUS, PATH, DOWNLOAD, D_YY, D_MA, D_DD, D_HH, D_QQ, D_WW, K_CODE, K_NAME, K_GROUPS, K_FLAGS, K_ITEMS, K_XC, K_TYPE FROM IMDBIG WHERE NAME LIKE @key", DatabaseHelper.GetConnectionString(), new SQLiteParameter("@key", $"%{tKey.Text.Trim()}%"));
            itemsCount = table.Rows.Count;
            newItems = new string[itemsCount, 31];
            for (int i = 0; i < itemsCount; i++)
            {
                // String interpolation turns DBNull into an empty string, so missing values become
                // "" rather than an exception.
                for (int j = 0; j < 31; j++)
                    newItems[i, j] = $"{table.Rows[i][j]}";
            }
            // After each search only rows of source 1 are shown, even though newItems holds
            // matches from every source.
            ShowSource(1);
        }

        private void SaveTorrent_Click(object sender, RoutedEventArgs e)
        {
            // Runs only for Button or MenuItem senders and only with a selected row.
            if (sender is Button == false && sender is MenuItem == false)
                return;
            if (ResultList.SelectedIndex == -1)
                return;
            ArrayList row = (ArrayList)ResultList.SelectedItem;
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Title = "保存种子文件";
            // The suggested file name is the NAME plus the 1-based position of the selected row in
            // full-width parentheses.
            sfd.FileName = $"{row[1]}（{ResultList.SelectedIndex + 1}）";
            sfd.Filter = "torrent 文件|*.torrent";
            sfd.FilterIndex = 1;
            if (sfd.ShowDialog(this) == true)
            {
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        // The TORRENT column is used directly as the download URL; any download
                        // error is shown as a warning instead of being thrown.
                        client.DownloadFile($"{row[9]}", sfd.FileName);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }


        private void CopyMagnet_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button == false && sender is MenuItem == false)
                return;
            if (ResultList.SelectedIndex == -1)
                return;
            ArrayList row = (ArrayList)ResultList.SelectedItem;
            Clipboard.SetText($"{row[10]}");
            MessageBox.Show("链接已复制到剪切板", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void ResultList_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // Ignores MenuItem senders, then passes the whole HREFS value to the download agent;
            // an empty HREFS does nothing.
            if (sender is MenuItem == true)
                return;
            if (ResultList.SelectedIndex == -1)
                return;
            ArrayList row = (ArrayList)ResultList.SelectedItem;
            string name = $"{row[11]}";
            if (name == "") return;
            ThunderAgentLib.Agent agent = new ThunderAgentLib.Agent();
            agent.AddTask(name, "", "", "", "", -1, 0, -1);
            agent.CommitTasks();
        }

        private void ThunderDownload_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button == false && sender is MenuItem == false)
                return;
            if (ResultList.SelectedIndex == -1)
                return;
            ArrayList row = (ArrayList)ResultList.SelectedItem;
            string name = $"{row[11]}";
            if (name == "")
                name = $"{row[10]}";
            else
            {
                // Only the first '|'-separated part of HREFS is used, and only if it starts with
                // "magnet:" in any case; otherwise the MAGNET column is sent.
                name = name.Split('|')[0];
                if(!name.ToLower().StartsWith("magnet:"))
                    name = $"{row[10]}";
            }
            ThunderAgentLib.Agent agent = new ThunderAgentLib.Agent();
            agent.AddTask(name, "", "", "", "", -1, 0, -1);
            agent.CommitTasks();

            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Builds a label from a tag letter and a number. For "p" and "x" the number is treated as
        /// hours: for "p", 2000 hours is about 83.3 days, which gives 2 months, while 9000 hours is
        /// 375 days, which passes the 12-month line (360 days) and gives 1 year. For "s" the number
        /// is in MB: 2048 gives "2.00 GB" and 1048576 gives "1.00 TB". Unknown tags give an empty
        /// string.
        /// </summary>
        private string GetLabelText(string tag, int idx)
        {
            string str = string.Empty;
            switch (tag)
            {
                case "m":
                    if (idx == 0)
                        str = "澳门视讯";
                    else
                        str = $"{idx}p";
                    break;
                case "o":
                    str = $"{idx}G+";
                    break;
                case "p":
                    switch (idx)
                    {
                        case 1:
                            str = "手动更新";
                            break;
                        case 7:
                            str = "一周更新";
                            break;
                        default:
                            // Any value below 7 other than 1, including 0 and negatives, takes the
                            // weeks form.
                            if (idx < 7)
                                str = $"{idx}周内更新";
                            else
                            {
                                TimeSpan ts_up = new TimeSpan(idx, 0, 0);
                                if (ts_up.TotalDays / 30.0 < 12.0)
                                    str = $"{(int)(ts_up.TotalDays / 30.0)}月内更新";
                                else
                                    str = $"{(int)(ts_up.TotalDays / 365.0)}年前更新";
                            }
                            break;
                    }
                    break;
                case "s":
                    if (idx >= 1024 * 1024)
                        str = $"{(idx / (1024.0 * 1024.0)):0.00} TB";
                    else if (idx >= 1024)
                        str = $"{(idx / 1024.0):0.00} GB";
                    else
                        str = $"{idx} MB";
                    break;
                case "x":
                    TimeSpan ts_cw = new TimeSpan(idx, 0, 0);
                    if (ts_cw.TotalDays / 30.0 < 12.0)
                        str = $"{ts_cw.TotalDays / 30.0:0.00}月前存储";
                    else
                        str = $"{ts_cw.TotalDays / 365.0:0.00}年前存储";
                    break;
                default:
                    str = $"";
                    break;
            }
            return str;
        }

        /// <summary>
        /// Returns a colour name or ARGB string for a tag letter and a number. Unknown tags give
        /// "White"; the "p" branch uses the same thresholds as the "p" branch of GetLabelText, so
        /// the label and its colour stay aligned.
        /// </summary>
        private string GetLabelColor(string str_u, int color)
        {
            string str_color = string.Empty;
            switch (str_u)
            {
                case "u":
                    switch (color)
                    {
                        case 0://灰色 很久以前
                            str_color = "#FF505050";
                            break;
                        case 1://绿色 很棒 更新时间是1小时内
                            str_color = "#FF228b22";
                            break;
                        case 2://白色 一般 更新时间是1天内
                            str_color = "Black";
                            break;
                        case 3://橙色 较好 更新时间是一周内
                            str_color = "OrangeRed";
                            break;
                        case 4://红色 稍差 更新时间是一月内
                            str_color = "Red";
                            break;
                        default://黄色 较差（视频质量差 没null是为了防止有的站点忽略默认配置）
                            str_color = "Orange";
                            break;
                    }
                    break;
                case "m":
                    switch (color)
                    {
                        case 1080:
                            str_color = "#FF228b22";
                            break;
                        case 720:
                            str_color = "Black";
                            break;
                        case 480:
                            str_color = "Orange";
                            break;
                        default:
                            str_color = "Lime";
                            break;
                    }

                    break;
                case "s":
                    str_color = "Black";
                    // Nested thresholds in MB, where each inner test overrides the outer colour:
                    // 50000 reaches Red but not 102400, so it stays Red; 2000000 reaches the green
                    // hex value but not 3145728.
                    if (color >= 1024)//yellow
                    {
                        str_color = "Orange";
                        if (color >= 1024 * 10)//red
                        {
                            str_color = "Red";
                            if (color >= 1024 * 100)//black
                            {
                                str_color = "Black";
                                if (color >= 1024 * 1024)//deepskyblue
                                {
                                    str_color = "#FF228b22";
                                    if (color > 1024 * 1024 * 3)//peru
                                    {
                                        str_color = "GREEN";
                                        if (color > 1024 * 1024 * 10)//hotpink
                                        {
                                            str_color = "PURPLE";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case "x":
                    // Bands are multiples of 730: [0, 730), [730, 2190) and [2190, 8760);
                    // negatives and 8760 or more fall to the last colour.
                    if (color >= 0 && color < 730)
                    {
                        str_color = "Black";
                    }
                    else if (color >= 730 && color < 730 * 3)
                    {
                        str_color = "DarkOrange";
                    }
                    else if (color >= 730 * 3 && color < 730 * 12)
                    {
                        str_color = "Olive";
                    }
                    else
                    {
                        str_color = "#FF228b22";
                    }
                    break;
                case "p":
                    switch (color)
                    {
                        case 1:
                            str_color = "#FF228b22";
                            break;
                        case 7:
                            str_color = "Black";
                            break;
                        default:
                            if (color < 7)
                                str_color = "DarkOrange";
                            else
                            {
                                TimeSpan ts_up = new TimeSpan(color, 0, 0);
                                if (ts_up.TotalDays / 30.0 < 12.0)
                                    str_color = "OrangeRed";
                                else
                                    str_color = "Red";
                            }
                            break;
                    }
                    break;
                default:
                    str_color = "White";
                    break;
            }
            return str_color;
        }

        private void ShowSource7_Click(object sender, RoutedEventArgs e)
        {
            ShowSource(7);
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.ResultList.SelectAll();
        }

        private void GoogleSearch_Click(object sender, RoutedEventArgs e)
        {
            string stag = tKey.Text.Trim().ToLower();
            // The lower-cased key is percent-encoded before being put in the query string; an
            // empty key opens nothing.
            if (stag != "") System.Diagnostics.Process.Start("https://www.google.com/search?q=" + Uri.EscapeDataString(stag));
        }

        /// <summary>
        /// 判断其它进程，并且将其激活
        /// </summary>
        /// <param name="proc"></param>
        public void RaiseOtherProcess(Process proc)
        {
            try
            {
                // A null process does nothing; any exception from the native calls or from reading
                // the handle is shown in full.
                if (proc != null)
                {
                    //处理句柄  
                    IntPtr handle = proc.MainWindowHandle;
                    //判断目标进程是否最小化
                    bool isIcon = IsIconic(handle);
                    if (isIcon)
                    {
                        //还原最小化的目标进程窗口
                        ShowWindowAsync(handle, 1);

                    }
                    //把目标进程窗口设置为当前窗口 
                    SetForegroundWindow(handle);
                    return;

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Shows source 10 of the current results without searching again.
        /// </summary>
        private void ShowSource10_Click(object sender, RoutedEventArgs e)
        {
            ShowSource(10);
        }
    }
}
