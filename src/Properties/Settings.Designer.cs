//------------------------------------------------------------------------------
// 用户设置，保存在用户目录下的 user.config 中，程序下次启动时读回。
// 默认值与 MainWindow.RestoreSetting_Click（恢复默认设置）所用的值相同。
//------------------------------------------------------------------------------

namespace PdfSafeClientGui.Properties
{
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string GraphicOnly
        {
            get
            {
                return ((string)(this["GraphicOnly"]));
            }
            set
            {
                this["GraphicOnly"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string SignVisible
        {
            get
            {
                return ((string)(this["SignVisible"]));
            }
            set
            {
                this["SignVisible"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string LockAfterSign
        {
            get
            {
                return ((string)(this["LockAfterSign"]));
            }
            set
            {
                this["LockAfterSign"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignPicPath
        {
            get
            {
                return ((string)(this["SignPicPath"]));
            }
            set
            {
                this["SignPicPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignPfxPath
        {
            get
            {
                return ((string)(this["SignPfxPath"]));
            }
            set
            {
                this["SignPfxPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignPageNum
        {
            get
            {
                return ((string)(this["SignPageNum"]));
            }
            set
            {
                this["SignPageNum"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignX0
        {
            get
            {
                return ((string)(this["SignX0"]));
            }
            set
            {
                this["SignX0"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignY0
        {
            get
            {
                return ((string)(this["SignY0"]));
            }
            set
            {
                this["SignY0"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignX1
        {
            get
            {
                return ((string)(this["SignX1"]));
            }
            set
            {
                this["SignX1"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignY1
        {
            get
            {
                return ((string)(this["SignY1"]));
            }
            set
            {
                this["SignY1"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignOlUsername
        {
            get
            {
                return ((string)(this["SignOlUsername"]));
            }
            set
            {
                this["SignOlUsername"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string EncryCerPath
        {
            get
            {
                return ((string)(this["EncryCerPath"]));
            }
            set
            {
                this["EncryCerPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DecryPfxPath
        {
            get
            {
                return ((string)(this["DecryPfxPath"]));
            }
            set
            {
                this["DecryPfxPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsReplaceSrcFile
        {
            get
            {
                return ((bool)(this["IsReplaceSrcFile"]));
            }
            set
            {
                this["IsReplaceSrcFile"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("已签名")]
        public string SignPostfix
        {
            get
            {
                return ((string)(this["SignPostfix"]));
            }
            set
            {
                this["SignPostfix"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("已加密")]
        public string EncryPostfix
        {
            get
            {
                return ((string)(this["EncryPostfix"]));
            }
            set
            {
                this["EncryPostfix"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("已解密")]
        public string DecryPostfix
        {
            get
            {
                return ((string)(this["DecryPostfix"]));
            }
            set
            {
                this["DecryPostfix"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("已附加时间戳")]
        public string TsaPostfix
        {
            get
            {
                return ((string)(this["TsaPostfix"]));
            }
            set
            {
                this["TsaPostfix"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsReplacePostfixFile
        {
            get
            {
                return ((bool)(this["IsReplacePostfixFile"]));
            }
            set
            {
                this["IsReplacePostfixFile"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string DigestAlg
        {
            get
            {
                return ((string)(this["DigestAlg"]));
            }
            set
            {
                this["DigestAlg"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignReason
        {
            get
            {
                return ((string)(this["SignReason"]));
            }
            set
            {
                this["SignReason"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignLocation
        {
            get
            {
                return ((string)(this["SignLocation"]));
            }
            set
            {
                this["SignLocation"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignContact
        {
            get
            {
                return ((string)(this["SignContact"]));
            }
            set
            {
                this["SignContact"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsEncryAlg128
        {
            get
            {
                return ((bool)(this["IsEncryAlg128"]));
            }
            set
            {
                this["IsEncryAlg128"] = value;
            }
        }
    }
}
