/*
 * Moves user preferences between the application's stored settings and the controls of a main
 * window. A caller gets an instance from GetConfig, sets View, then calls LoadConfig to fill the
 * controls and later Save to copy them back and persist them. Several settings are stored as
 * "0"/"1" or code strings that LoadConfig and Save translate in matching directions. The Get
 * methods supply the individual stored values that LoadConfig places into the boxes.
 */
using System;

namespace PdfSafeClientGui
{
    public class Config
    {
        /// <summary>
        /// Must be set before LoadConfig or Save, since both dereference it on their first line.
        /// </summary>
        public MainWindow View { get; set; }

        /// <summary>
        /// Private, so instances come only from GetConfig, which returns a fresh object with View
        /// unset on every call.
        /// </summary>
        private Config()
        {
        }

        public void LoadConfig()
        {
            // Only the exact string "1" checks this box (and cbLockAfterSign below); an empty or
            // any other stored value leaves it unchecked.
            View.cbGraphicOnly.IsChecked = Properties.Settings.Default.GraphicOnly == "1" ? true : false;
            // Inverted mapping: a stored "1" leaves cbVisible unchecked and anything else checks
            // it. Save writes "0" for a checked box, so checked round-trips as "0", then checked
            // again.
            View.cbVisible.IsChecked = Properties.Settings.Default.SignVisible == "1" ? false : true;
            View.cbLockAfterSign.IsChecked = (Properties.Settings.Default.LockAfterSign == "1" ? true : false);
            View.tbPicPath.Text = this.GetSignPic();

            string pageNum = "";
            string x0 = "";
            string y0 = "";
            string x1 = "";
            string y1 = "";
            // The same stored position seeds both the local boxes here and the online boxes below.
            // Save reads only tbPageNum and tbX0 through tbY1, so the online copies are filled but
            // not stored.
            this.GetSignPos(ref pageNum, ref x0, ref y0, ref x1, ref y1);
            View.tbPageNum.Text = pageNum;
            View.tbX0.Text = x0;
            View.tbY0.Text = y0;
            View.tbX1.Text = x1;
            View.tbY1.Text = y1;

            // Binds the grids straight to the view model's collections, so View.ViewModelRef must
            // already exist when LoadConfig runs.
            View.dgSignTask.ItemsSource = View.ViewModelRef.SignTaskList;

            string username = "";
            string pswd = "";
            // Only the username is assigned, so pswd keeps its empty initial value and the
            // password box starts blank. Save does not write the password back either.
            this.GetUserAndPswd(ref username, ref pswd);
            View.tbUserName.Text = username;
            View.pbUserPswd.Password = pswd;
            View.tbOlPageNum.Text = pageNum;
            View.tbOlX0.Text = x0;
            View.tbOlY0.Text = y0;
            View.tbOlX1.Text = x1;
            View.tbOlY1.Text = y1;
            View.dgOlSignTask.ItemsSource = View.ViewModelRef.SignOlTaskList;

            View.tbCerPath.Text = this.GetEncryCer();
            View.dgEncryTask.ItemsSource = View.ViewModelRef.EncryTaskList;

            View.tbDecryPfxPath.Text = this.GetDecryPfx();
            // GetDecryPswd always returns an empty string, so this password box also starts blank.
            View.pbDecryPfxPswd.Password = this.GetDecryPswd();
            View.dgDecryTask.ItemsSource = View.ViewModelRef.DecryTaskList;

            View.dgTsaTask.ItemsSource = View.ViewModelRef.TsaTaskList;

            // The postfix boxes are filled in both modes, so Save writes the stored postfixes back
            // even while files are being replaced.
            if (Properties.Settings.Default.IsReplaceSrcFile == true)
            {
                View.rbReplaceFile.IsChecked = true;
            }
            else
            {
                View.rbAddPostfix.IsChecked = true;
            }
            // An empty stored postfix falls back to a built-in default, so the box never comes
            // up blank.
            View.tbSignPostfix.Text = Properties.Settings.Default.SignPostfix.CompareTo("") == 0 ? "已签名" : Properties.Settings.Default.SignPostfix;
            View.tbEncryPostfix.Text = Properties.Settings.Default.EncryPostfix.CompareTo("") == 0 ? "已加密" : Properties.Settings.Default.EncryPostfix;
            View.tbDecryPostfix.Text = Properties.Settings.Default.DecryPostfix.CompareTo("") == 0 ? "已解密" : Properties.Settings.Default.DecryPostfix;
            View.tbTsaPostfix.Text = Properties.Settings.Default.TsaPostfix.CompareTo("") == 0 ? "已附加时间戳" : Properties.Settings.Default.TsaPostfix;

            View.cbReplacePostfixFile.IsChecked = Properties.Settings.Default.IsReplacePostfixFile;

            // Stored codes: "1" selects SHA1, "2" selects SHA2, and any other value, including the
            // "0" that Save writes, selects automatic.
            if (Properties.Settings.Default.DigestAlg == "1")
            {
                View.rbSha1.IsChecked = true;
            }
            else if (Properties.Settings.Default.DigestAlg == "2")
            {
                View.rbSha2.IsChecked = true;
            }
            else
            {
                View.rbAlgAuto.IsChecked = true;
            }

            View.tbSignReason.Text = Properties.Settings.Default.SignReason;
            View.tbSignLocation.Text = Properties.Settings.Default.SignLocation;
            View.tbSignContact.Text = Properties.Settings.Default.SignContact;

            // A false flag selects 256. A missing or reset setting is True (the default), so it means 128-bit.
            if (Properties.Settings.Default.IsEncryAlg128)
            {
                View.rb128.IsChecked = true;
            }
            else
            {
                View.rb256.IsChecked = true;
            }
        }

        public void Save()
        {
            // IsChecked is a nullable bool, and .Value throws InvalidOperationException if a box
            // is in the indeterminate state.
            Properties.Settings.Default.GraphicOnly = (View.cbGraphicOnly.IsChecked.Value == true ? "1" : "0");
            Properties.Settings.Default.SignVisible = (View.cbVisible.IsChecked.Value == true ? "0" : "1");
            Properties.Settings.Default.LockAfterSign = (View.cbLockAfterSign.IsChecked.Value == true ? "1" : "0");
            Properties.Settings.Default.SignPicPath = View.tbPicPath.Text;

            Properties.Settings.Default.SignPageNum = View.tbPageNum.Text;
            Properties.Settings.Default.SignX0 = View.tbX0.Text;
            Properties.Settings.Default.SignY0 = View.tbY0.Text;
            Properties.Settings.Default.SignX1 = View.tbX1.Text;
            Properties.Settings.Default.SignY1 = View.tbY1.Text;

            Properties.Settings.Default.SignOlUsername = View.tbUserName.Text;

            Properties.Settings.Default.EncryCerPath = View.tbCerPath.Text;

            Properties.Settings.Default.DecryPfxPath = View.tbDecryPfxPath.Text;

            // Only rbReplaceFile is read. When it is false, LoadConfig selects the add-postfix
            // radio on the next load.
            Properties.Settings.Default.IsReplaceSrcFile = View.rbReplaceFile.IsChecked.Value;
            Properties.Settings.Default.SignPostfix = View.tbSignPostfix.Text;
            Properties.Settings.Default.EncryPostfix = View.tbEncryPostfix.Text;
            Properties.Settings.Default.DecryPostfix = View.tbDecryPostfix.Text;
            Properties.Settings.Default.TsaPostfix = View.tbTsaPostfix.Text;
            Properties.Settings.Default.IsReplacePostfixFile = View.cbReplacePostfixFile.IsChecked.Value;

            // Starts from the automatic code so that the value is "0" when neither SHA radio is
            // checked.
            Properties.Settings.Default.DigestAlg = "0";
            if (View.rbSha1.IsChecked.Value == true)
            {
                Properties.Settings.Default.DigestAlg = "1";
            }
            else if (View.rbSha2.IsChecked.Value == true)
            {
                Properties.Settings.Default.DigestAlg = "2";
            }

            Properties.Settings.Default.SignReason = View.tbSignReason.Text;
            Properties.Settings.Default.SignLocation = View.tbSignLocation.Text;
            Properties.Settings.Default.SignContact = View.tbSignContact.Text;

            // Only rb128 is read; when it is false, LoadConfig selects rb256 on the next load.
            Properties.Settings.Default.IsEncryAlg128 = View.rb128.IsChecked.Value;

            // The assignments above change only the in-memory settings. This call writes them all
            // to the user's settings store.
            Properties.Settings.Default.Save();
        }

        public static Config GetConfig()
        {
            return new Config();
        }


        public string GetSignPfx()
        {
            return Properties.Settings.Default.SignPfxPath;
        }

        /// <summary>
        /// Returns an empty string and reads nothing from settings.
        /// </summary>
        public string GetSignPswd()
        {
            return "";
        }

        public string GetSignPic()
        {
            return Properties.Settings.Default.SignPicPath;
        }

        /// <summary>
        /// Fills all five out values from settings, overwriting whatever the caller passed in.
        /// </summary>
        public void GetSignPos(ref string pageNum, ref string x0, ref string y0, ref string x1, ref string y1)
        {
            pageNum = Properties.Settings.Default.SignPageNum;
            x0 = Properties.Settings.Default.SignX0;
            y0 = Properties.Settings.Default.SignY0;
            x1 = Properties.Settings.Default.SignX1;
            y1 = Properties.Settings.Default.SignY1;
        }

        /// <summary>
        /// Returns a fixed address instead of a stored setting, so changing it needs a code edit.
        /// </summary>
        public string GetServerAddr()
        {
            return "https://www.pdfsafe-vendor.example";
        }

        /// <summary>
        /// Sets only username; pswd is left exactly as the caller passed it.
        /// </summary>
        public void GetUserAndPswd(ref string username, ref string pswd)
        {
            username = Properties.Settings.Default.SignOlUsername;
        }

        public string GetEncryCer()
        {
            return Properties.Settings.Default.EncryCerPath;
        }

        public string GetDecryPfx()
        {
            return Properties.Settings.Default.DecryPfxPath;
        }

        public string GetDecryPswd()
        {
            return "";
        }
    }
}
