using System;
using System.Reflection;
using System.Windows;

namespace WindowPositionRestore
{
    /// <summary>
    /// About.xaml の相互作用ロジック
    /// </summary>
    public partial class About : System.Windows.Window
    {
        public string ApplicationName
        {
            get
            {
                return ((System.Reflection.AssemblyTitleAttribute)System.Attribute.GetCustomAttribute(
                    Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyTitleAttribute))).Title;
            }
        }
        public string VersionInfo
        {
            get
            {
                Version ver = Assembly.GetExecutingAssembly().GetName().Version;
                return "Version " + ver.ToString();
            }
        }
        public string CopyRight
        {
            get
            {
                string copyRight = ((System.Reflection.AssemblyCopyrightAttribute)System.Attribute.GetCustomAttribute(
                    Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyCopyrightAttribute))).Copyright;

                // In a WPF Label an underscore marks an access key, so it is doubled to show one
                // literally.
                return (copyRight + "\r\n" + "All rights reserved.").Replace("_", "__");
            }
        }

        public About()
        {
            InitializeComponent();
            // Binds the labels to this window's own properties.
            this.DataContext = this;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
