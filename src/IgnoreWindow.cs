/*
 * Maintains the title/program pairs kept in Ignore.xml, stored beside the per-user configuration
 * file. LoadIgnoreWin replaces the collection from the file, or appends built-in defaults if the
 * file is missing or unreadable. SaveIgnoreWin writes the whole collection back. Add appends an
 * entry taken from a CInfoWindow unless that pair is already listed. CIgnoreWindow is the
 * serialized item, and its Delete mark stays in memory only.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace WindowPositionRestore
{
    internal class CManageIgnoreWindow
    {
        private ObservableCollection<CIgnoreWindow> _ignoreWin;


        public ObservableCollection<CIgnoreWindow> IgnoreWin
        {
            get { return _ignoreWin; }
            set { _ignoreWin = value; }
        }

        public CManageIgnoreWindow()
        {
            _ignoreWin = new ObservableCollection<CIgnoreWindow>();
        }

        private string GetFileFullPath()
        {
            // The per-user roaming-and-local configuration path is used only for its folder; the
            // file name is replaced by Ignore.xml.
            string tmpFile = ConfigurationManager.OpenExeConfiguration(
                ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;

            var folderName = System.IO.Path.GetDirectoryName(tmpFile);
            string fileName = folderName + @"\" + "Ignore.xml";
            return fileName;
        }

        public bool LoadIgnoreWin()
        {
            string fileName = GetFileFullPath();

            if (System.IO.File.Exists(fileName))
            {
                // File exists.
                try
                {
                    // The XML root is the ObservableCollection type, the same type SaveIgnoreWin
                    // writes.
                    XmlSerializer serializer = new XmlSerializer(typeof(ObservableCollection<CIgnoreWindow>));
                    using (StreamReader sr = new StreamReader(fileName, System.Text.Encoding.UTF8))
                    using (XmlReader xr = XmlReader.Create(sr))
                    {
                        // The existing collection is emptied and then a new instance is assigned.
                        // Anything still holding the old collection sees it empty rather than the
                        // loaded entries.
                        this.IgnoreWin.Clear();
                        this.IgnoreWin = (ObservableCollection<CIgnoreWindow>)serializer.Deserialize(xr);
                        return true;
                    }
                }
                catch (Exception)
                {
                    // On a read or parse failure the defaults are appended and false is returned.
                    // If the failure came after Clear, the list holds only defaults; otherwise the
                    // defaults follow the existing entries.
                    SetDefaultIgnore();
                }
            }
            else
            {
                SetDefaultIgnore();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends without clearing. The culture name must match exactly, so other cultures (e.g.
        /// en-GB) get only the first four entries.
        /// </summary>
        private void SetDefaultIgnore()
        {
            CIgnoreWindow cur = new CIgnoreWindow("Microsoft Edge", "MicrosoftEdgeCP.exe");
            IgnoreWin.Add(cur);
            cur = new CIgnoreWindow("Program Manager", "explorer.exe");
            IgnoreWin.Add(cur);
            cur = new CIgnoreWindow("Cortana", "SearchUI.exe");
            IgnoreWin.Add(cur);
            cur = new CIgnoreWindow("Window", "explorer.exe");
            IgnoreWin.Add(cur);

            if (CultureInfo.CurrentCulture.Name == "ja-JP")
            {
                cur = new CIgnoreWindow("付箋", "Microsoft.Notes.exe");
                IgnoreWin.Add(cur);
                cur = new CIgnoreWindow(
                    "Microsoft Text Input Application", "WindowsInternal.ComposableShell.Experiences.TextInput.InputApp.exe");
                IgnoreWin.Add(cur);

                cur = new CIgnoreWindow(
                    "スタート", "StartMenuExperienceHost.exe");
                IgnoreWin.Add(cur);
                cur = new CIgnoreWindow(
                    "Window", "StartMenuExperienceHost.exe");
                IgnoreWin.Add(cur);

                cur = new CIgnoreWindow(
                    "Windows シェル エクスペリエンス ホスト", "ShellExperienceHost.exe");
                IgnoreWin.Add(cur);
                cur = new CIgnoreWindow(
                    "新しい通知", "ShellExperienceHost.exe");
                IgnoreWin.Add(cur);

            }
            else if (CultureInfo.CurrentCulture.Name == "en-US")
            {
                cur = new CIgnoreWindow("Start", "ShellExperienceHost.exe");
                IgnoreWin.Add(cur);
                cur = new CIgnoreWindow("Window", "ShellExperienceHost.exe");
                IgnoreWin.Add(cur);

                cur = new CIgnoreWindow(
                    "Windows Shell Experience Host", "ShellExperienceHost.exe");
                IgnoreWin.Add(cur);
                cur = new CIgnoreWindow(
                    "New notification", "ShellExperienceHost.exe");
                IgnoreWin.Add(cur);
            }
        }

        public bool SaveIgnoreWin()
        {
            string fileName = GetFileFullPath();

            XmlSerializer serializer = new XmlSerializer(typeof(ObservableCollection<CIgnoreWindow>));
            // false overwrites any existing file. Write errors are not caught, so true is returned
            // only after a successful write.
            using (StreamWriter sw = new StreamWriter(fileName, false, System.Text.Encoding.UTF8))
            {
                serializer.Serialize(sw, IgnoreWin);
                sw.Flush();
            }

            return true;
        }

        public bool Add(CInfoWindow cur)
        {
            // Duplicates are matched on exact, case-sensitive title and program, and true is
            // returned whether or not an entry was added.
            if (IgnoreWin.FirstOrDefault(c => (c.WindowTitle == cur.WindowTitle && c.ProgramName == cur.ProgramName)) == null)
            {
                IgnoreWin.Add(new CIgnoreWindow(cur.WindowTitle, cur.ProgramName));
            }
            return true;
        }
    }

    public class CIgnoreWindow : INotifyPropertyChanged
    {
        private string _WindowTitle;
        private string _ProgramName;
        public string WindowTitle
        {
            get
            {
                return _WindowTitle;
            }

            set
            {
                // A notification fires only on an actual change, so reassigning the same title is
                // silent.
                if (_WindowTitle != value)
                {
                    _WindowTitle = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ProgramName
        {
            get
            {
                return _ProgramName;
            }

            set
            {
                if (_ProgramName != value)
                {
                    _ProgramName = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 編集画面で削除にチェックされたか（Ignore.xml には保存しない）
        /// </summary>
        [XmlIgnore]
        public bool Delete { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create items while loading.
        /// </summary>
        public CIgnoreWindow()
        {

        }

        public CIgnoreWindow(string windowTitle, string programName)
        {
            WindowTitle = windowTitle;
            ProgramName = programName;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
