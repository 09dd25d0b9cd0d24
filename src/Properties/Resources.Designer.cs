namespace WindowPositionRestore.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WindowPositionRestore.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string About_Title {
            get {
                return ResourceManager.GetString("About_Title", resourceCulture);
            }
        }
        public static string Context_Menu_01 {
            get {
                return ResourceManager.GetString("Context_Menu_01", resourceCulture);
            }
        }
        public static string Context_Menu_02 {
            get {
                return ResourceManager.GetString("Context_Menu_02", resourceCulture);
            }
        }
        public static string Error_01_Message_Contents_01 {
            get {
                return ResourceManager.GetString("Error_01_Message_Contents_01", resourceCulture);
            }
        }
        public static string Error_01_Message_Contents_02 {
            get {
                return ResourceManager.GetString("Error_01_Message_Contents_02", resourceCulture);
            }
        }
        public static string Error_01_Message_Contents_03 {
            get {
                return ResourceManager.GetString("Error_01_Message_Contents_03", resourceCulture);
            }
        }
        public static string Error_01_Message_Contents_04 {
            get {
                return ResourceManager.GetString("Error_01_Message_Contents_04", resourceCulture);
            }
        }
        public static string Error_01_Message_Contents_05 {
            get {
                return ResourceManager.GetString("Error_01_Message_Contents_05", resourceCulture);
            }
        }
        public static string Error_01_Message_Title {
            get {
                return ResourceManager.GetString("Error_01_Message_Title", resourceCulture);
            }
        }
        public static string Error_02_Message_Contents {
            get {
                return ResourceManager.GetString("Error_02_Message_Contents", resourceCulture);
            }
        }
        public static string Error_02_Message_Title {
            get {
                return ResourceManager.GetString("Error_02_Message_Title", resourceCulture);
            }
        }
        public static string Error_03_Message_Contents {
            get {
                return ResourceManager.GetString("Error_03_Message_Contents", resourceCulture);
            }
        }
        public static string Error_03_Message_Title {
            get {
                return ResourceManager.GetString("Error_03_Message_Title", resourceCulture);
            }
        }
        public static string Error_04_Message_Contents {
            get {
                return ResourceManager.GetString("Error_04_Message_Contents", resourceCulture);
            }
        }
        public static string Error_04_Message_Title {
            get {
                return ResourceManager.GetString("Error_04_Message_Title", resourceCulture);
            }
        }
        public static string IgnoreWindow_Button_02 {
            get {
                return ResourceManager.GetString("IgnoreWindow_Button_02", resourceCulture);
            }
        }
        public static string IgnoreWindow_Button_03 {
            get {
                return ResourceManager.GetString("IgnoreWindow_Button_03", resourceCulture);
            }
        }
        public static string IgnoreWindow_DataGridHeader_01 {
            get {
                return ResourceManager.GetString("IgnoreWindow_DataGridHeader_01", resourceCulture);
            }
        }
        public static string IgnoreWindow_DataGridHeader_02 {
            get {
                return ResourceManager.GetString("IgnoreWindow_DataGridHeader_02", resourceCulture);
            }
        }
        public static string IgnoreWindow_DataGridHeader_03 {
            get {
                return ResourceManager.GetString("IgnoreWindow_DataGridHeader_03", resourceCulture);
            }
        }
        public static string IgnoreWindow_Message_01_Title {
            get {
                return ResourceManager.GetString("IgnoreWindow_Message_01_Title", resourceCulture);
            }
        }
        public static string IgnoreWindow_Text_01 {
            get {
                return ResourceManager.GetString("IgnoreWindow_Text_01", resourceCulture);
            }
        }
        public static string IgnoreWindowTitle {
            get {
                return ResourceManager.GetString("IgnoreWindowTitle", resourceCulture);
            }
        }
        public static string InformationWindow_Button_01_01 {
            get {
                return ResourceManager.GetString("InformationWindow_Button_01_01", resourceCulture);
            }
        }
        public static string InformationWindow_Button_01_02 {
            get {
                return ResourceManager.GetString("InformationWindow_Button_01_02", resourceCulture);
            }
        }
        public static string InformationWindow_Button_02 {
            get {
                return ResourceManager.GetString("InformationWindow_Button_02", resourceCulture);
            }
        }
        public static string InformationWindow_Detail_01_01 {
            get {
                return ResourceManager.GetString("InformationWindow_Detail_01_01", resourceCulture);
            }
        }
        public static string InformationWindow_Detail_01_02 {
            get {
                return ResourceManager.GetString("InformationWindow_Detail_01_02", resourceCulture);
            }
        }
        public static string InformationWindow_Detail_02_01 {
            get {
                return ResourceManager.GetString("InformationWindow_Detail_02_01", resourceCulture);
            }
        }
        public static string InformationWindow_Detail_02_02 {
            get {
                return ResourceManager.GetString("InformationWindow_Detail_02_02", resourceCulture);
            }
        }
        public static string InformationWindow_Detail_02_03 {
            get {
                return ResourceManager.GetString("InformationWindow_Detail_02_03", resourceCulture);
            }
        }
        public static string InformationWindow_Error_01_01 {
            get {
                return ResourceManager.GetString("InformationWindow_Error_01_01", resourceCulture);
            }
        }
        public static string InformationWindow_Error_02_01 {
            get {
                return ResourceManager.GetString("InformationWindow_Error_02_01", resourceCulture);
            }
        }
        public static string InformationWindow_Error_02_02 {
            get {
                return ResourceManager.GetString("InformationWindow_Error_02_02", resourceCulture);
            }
        }
        public static string InformationWindow_Label_01 {
            get {
                return ResourceManager.GetString("InformationWindow_Label_01", resourceCulture);
            }
        }
        public static string InformationWindow_Label_02 {
            get {
                return ResourceManager.GetString("InformationWindow_Label_02", resourceCulture);
            }
        }
        public static string InformationWindow_Message_01_Contents {
            get {
                return ResourceManager.GetString("InformationWindow_Message_01_Contents", resourceCulture);
            }
        }
        public static string InformationWindow_Message_01_Title {
            get {
                return ResourceManager.GetString("InformationWindow_Message_01_Title", resourceCulture);
            }
        }
        public static string InformationWindowTitle_01 {
            get {
                return ResourceManager.GetString("InformationWindowTitle_01", resourceCulture);
            }
        }
        public static string InformationWindowTitle_02 {
            get {
                return ResourceManager.GetString("InformationWindowTitle_02", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column00 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column00", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column01 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column01", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column02 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column02", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column03 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column03", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column04 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column04", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column05 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column05", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column06 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column06", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column07 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column07", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column08 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column08", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column09 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column09", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column10 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column10", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column11 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column11", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column12 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column12", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column13 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column13", resourceCulture);
            }
        }
        public static string ListWindow_DataGrid_Column14 {
            get {
                return ResourceManager.GetString("ListWindow_DataGrid_Column14", resourceCulture);
            }
        }
        public static string ListWindow_Message_01_Contents {
            get {
                return ResourceManager.GetString("ListWindow_Message_01_Contents", resourceCulture);
            }
        }
        public static string ListWindow_Message_01_Title {
            get {
                return ResourceManager.GetString("ListWindow_Message_01_Title", resourceCulture);
            }
        }
        public static string ListWindow_NewRow {
            get {
                return ResourceManager.GetString("ListWindow_NewRow", resourceCulture);
            }
        }
        public static string ListWindow_SubMenu_01 {
            get {
                return ResourceManager.GetString("ListWindow_SubMenu_01", resourceCulture);
            }
        }
        public static string ListWindow_SubMenu_02 {
            get {
                return ResourceManager.GetString("ListWindow_SubMenu_02", resourceCulture);
            }
        }
        public static string ListWindow_SubMenu_03 {
            get {
                return ResourceManager.GetString("ListWindow_SubMenu_03", resourceCulture);
            }
        }
        public static string ListWindow_SubMenu_04 {
            get {
                return ResourceManager.GetString("ListWindow_SubMenu_04", resourceCulture);
            }
        }
        public static string ListWindowTitle {
            get {
                return ResourceManager.GetString("ListWindowTitle", resourceCulture);
            }
        }
        public static string MainWindow_Button_01 {
            get {
                return ResourceManager.GetString("MainWindow_Button_01", resourceCulture);
            }
        }
        public static string MainWindow_Button_02 {
            get {
                return ResourceManager.GetString("MainWindow_Button_02", resourceCulture);
            }
        }
        public static string MainWindow_Button_03 {
            get {
                return ResourceManager.GetString("MainWindow_Button_03", resourceCulture);
            }
        }
        public static string MainWindow_LoadDialog {
            get {
                return ResourceManager.GetString("MainWindow_LoadDialog", resourceCulture);
            }
        }
        public static string MainWindow_LoadDialog_Message_01_Contents {
            get {
                return ResourceManager.GetString("MainWindow_LoadDialog_Message_01_Contents", resourceCulture);
            }
        }
        public static string MainWindow_LoadDialog_Message_01_Title {
            get {
                return ResourceManager.GetString("MainWindow_LoadDialog_Message_01_Title", resourceCulture);
            }
        }
        public static string MainWindow_Radio_01 {
            get {
                return ResourceManager.GetString("MainWindow_Radio_01", resourceCulture);
            }
        }
        public static string MainWindow_Radio_02 {
            get {
                return ResourceManager.GetString("MainWindow_Radio_02", resourceCulture);
            }
        }
        public static string MainWindow_SaveDialog {
            get {
                return ResourceManager.GetString("MainWindow_SaveDialog", resourceCulture);
            }
        }
        public static string MainWindow_SaveDialog_Message_01_Contents {
            get {
                return ResourceManager.GetString("MainWindow_SaveDialog_Message_01_Contents", resourceCulture);
            }
        }
        public static string MainWindow_SaveDialog_Message_01_Title {
            get {
                return ResourceManager.GetString("MainWindow_SaveDialog_Message_01_Title", resourceCulture);
            }
        }
        public static string MainWindowSystemMenu {
            get {
                return ResourceManager.GetString("MainWindowSystemMenu", resourceCulture);
            }
        }
        public static string MainWindowTitle {
            get {
                return ResourceManager.GetString("MainWindowTitle", resourceCulture);
            }
        }
        public static string TaskBar_History {
            get {
                return ResourceManager.GetString("TaskBar_History", resourceCulture);
            }
        }
        public static string TaskBar_Menu_01 {
            get {
                return ResourceManager.GetString("TaskBar_Menu_01", resourceCulture);
            }
        }
        public static string TaskBar_Menu_02 {
            get {
                return ResourceManager.GetString("TaskBar_Menu_02", resourceCulture);
            }
        }
        public static string TaskBar_Menu_03 {
            get {
                return ResourceManager.GetString("TaskBar_Menu_03", resourceCulture);
            }
        }
        public static string TaskBar_Menu_04 {
            get {
                return ResourceManager.GetString("TaskBar_Menu_04", resourceCulture);
            }
        }
        public static string TaskBar_Menu_05 {
            get {
                return ResourceManager.GetString("TaskBar_Menu_05", resourceCulture);
            }
        }
        public static string TaskBar_Menu_06 {
            get {
                return ResourceManager.GetString("TaskBar_Menu_06", resourceCulture);
            }
        }
        public static string TaskBar_Menu_07 {
            get {
                return ResourceManager.GetString("TaskBar_Menu_07", resourceCulture);
            }
        }
        public static string TaskBar_Menu_08 {
            get {
                return ResourceManager.GetString("TaskBar_Menu_08", resourceCulture);
            }
        }
        public static string TaskBar_Pin {
            get {
                return ResourceManager.GetString("TaskBar_Pin", resourceCulture);
            }
        }
        public static string ToolTip_Pin_Button {
            get {
                return ResourceManager.GetString("ToolTip_Pin_Button", resourceCulture);
            }
        }
        public static string ToolTip_UnPin_Button {
            get {
                return ResourceManager.GetString("ToolTip_UnPin_Button", resourceCulture);
            }
        }
    }
}
