namespace ZenmeRex.DAL.Data.Default {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Scripts {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Scripts() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenmeRex.DAL.Data.Default.Scripts", typeof(Scripts).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string String2 {
            get {
                return ResourceManager.GetString("String2", resourceCulture);
            }
        }
        
        internal static string Version1 {
            get {
                return ResourceManager.GetString("Version1", resourceCulture);
            }
        }
        
        internal static string Version10 {
            get {
                return ResourceManager.GetString("Version10", resourceCulture);
            }
        }
        
        internal static string Version100 {
            get {
                return ResourceManager.GetString("Version100", resourceCulture);
            }
        }
        
        internal static string Version101 {
            get {
                return ResourceManager.GetString("Version101", resourceCulture);
            }
        }
        
        internal static string Version102 {
            get {
                return ResourceManager.GetString("Version102", resourceCulture);
            }
        }
        
        internal static string Version103 {
            get {
                return ResourceManager.GetString("Version103", resourceCulture);
            }
        }
        
        internal static string Version104 {
            get {
                return ResourceManager.GetString("Version104", resourceCulture);
            }
        }
        
        internal static string Version105 {
            get {
                return ResourceManager.GetString("Version105", resourceCulture);
            }
        }
        
        internal static string Version106 {
            get {
                return ResourceManager.GetString("Version106", resourceCulture);
            }
        }
        
        internal static string Version107 {
            get {
                return ResourceManager.GetString("Version107", resourceCulture);
            }
        }
        
        internal static string Version108 {
            get {
                return ResourceManager.GetString("Version108", resourceCulture);
            }
        }
        
        internal static string Version109 {
            get {
                return ResourceManager.GetString("Version109", resourceCulture);
            }
        }
        
        internal static string Version11 {
            get {
                return ResourceManager.GetString("Version11", resourceCulture);
            }
        }
        
        internal static string Version110 {
            get {
                return ResourceManager.GetString("Version110", resourceCulture);
            }
        }
        
        internal static string Version111 {
            get {
                return ResourceManager.GetString("Version111", resourceCulture);
            }
        }
        
        internal static string Version112 {
            get {
                return ResourceManager.GetString("Version112", resourceCulture);
            }
        }
        
        internal static string Version113 {
            get {
                return ResourceManager.GetString("Version113", resourceCulture);
            }
        }
        
        internal static string Version114 {
            get {
                return ResourceManager.GetString("Version114", resourceCulture);
            }
        }
        
        internal static string Version115 {
            get {
                return ResourceManager.GetString("Version115", resourceCulture);
            }
        }
        
        internal static string Version116 {
            get {
                return ResourceManager.GetString("Version116", resourceCulture);
            }
        }
        
        internal static string Version117 {
            get {
                return ResourceManager.GetString("Version117", resourceCulture);
            }
        }
        
        internal static string Version118 {
            get {
                return ResourceManager.GetString("Version118", resourceCulture);
            }
        }
        
        internal static string Version119 {
            get {
                return ResourceManager.GetString("Version119", resourceCulture);
            }
        }
        
        internal static string Version12 {
            get {
                return ResourceManager.GetString("Version12", resourceCulture);
            }
        }
        
        internal static string Version120 {
            get {
                return ResourceManager.GetString("Version120", resourceCulture);
            }
        }
        
        internal static string Version121 {
            get {
                return ResourceManager.GetString("Version121", resourceCulture);
            }
        }
        
        internal static string Version122 {
            get {
                return ResourceManager.GetString("Version122", resourceCulture);
            }
        }
        
        internal static string Version123 {
            get {
                return ResourceManager.GetString("Version123", resourceCulture);
            }
        }
        
        internal static string Version124 {
            get {
                return ResourceManager.GetString("Version124", resourceCulture);
            }
        }
        
        internal static string Version125 {
            get {
                return ResourceManager.GetString("Version125", resourceCulture);
            }
        }
        
        internal static string Version126 {
            get {
                return ResourceManager.GetString("Version126", resourceCulture);
            }
        }
        
        internal static string Version127 {
            get {
                return ResourceManager.GetString("Version127", resourceCulture);
            }
        }
        
        internal static string Version128 {
            get {
                return ResourceManager.GetString("Version128", resourceCulture);
            }
        }
        
        internal static string Version129 {
            get {
                return ResourceManager.GetString("Version129", resourceCulture);
            }
        }
        
        internal static string Version13 {
            get {
                return ResourceManager.GetString("Version13", resourceCulture);
            }
        }
        
        internal static string Version130 {
            get {
                return ResourceManager.GetString("Version130", resourceCulture);
            }
        }
        
        internal static string Version131 {
            get {
                return ResourceManager.GetString("Version131", resourceCulture);
            }
        }
        
        internal static string Version132 {
            get {
                return ResourceManager.GetString("Version132", resourceCulture);
            }
        }
        
        internal static string Version133 {
            get {
                return ResourceManager.GetString("Version133", resourceCulture);
            }
        }
        
        internal static string Version134 {
            get {
                return ResourceManager.GetString("Version134", resourceCulture);
            }
        }
        
        internal static string Version135 {
            get {
                return ResourceManager.GetString("Version135", resourceCulture);
            }
        }
        
        internal static string Version136 {
            get {
                return ResourceManager.GetString("Version136", resourceCulture);
            }
        }
        
        internal static string Version14 {
            get {
                return ResourceManager.GetString("Version14", resourceCulture);
            }
        }
        
        internal static string Version15 {
            get {
                return ResourceManager.GetString("Version15", resourceCulture);
            }
        }
        
        internal static string Version16 {
            get {
                return ResourceManager.GetString("Version16", resourceCulture);
            }
        }
        
        internal static string Version17 {
            get {
                return ResourceManager.GetString("Version17", resourceCulture);
            }
        }
        
        internal static string Version18 {
            get {
                return ResourceManager.GetString("Version18", resourceCulture);
            }
        }
        
        internal static string Version19 {
            get {
                return ResourceManager.GetString("Version19", resourceCulture);
            }
        }
        
        internal static string Version2 {
            get {
                return ResourceManager.GetString("Version2", resourceCulture);
            }
        }
        
        internal static string Version20 {
            get {
                return ResourceManager.GetString("Version20", resourceCulture);
            }
        }
        
        internal static string Version21 {
            get {
                return ResourceManager.GetString("Version21", resourceCulture);
            }
        }
        
        internal static string Version22 {
            get {
                return ResourceManager.GetString("Version22", resourceCulture);
            }
        }
        
        internal static string Version23 {
            get {
                return ResourceManager.GetString("Version23", resourceCulture);
            }
        }
        
        internal static string Version24 {
            get {
                return ResourceManager.GetString("Version24", resourceCulture);
            }
        }
        
        internal static string Version25 {
            get {
                return ResourceManager.GetString("Version25", resourceCulture);
            }
        }
        
        internal static string Version26 {
            get {
                return ResourceManager.GetString("Version26", resourceCulture);
            }
        }
        
        internal static string Version27 {
            get {
                return ResourceManager.GetString("Version27", resourceCulture);
            }
        }
        
        internal static string Version28 {
            get {
                return ResourceManager.GetString("Version28", resourceCulture);
            }
        }
        
        internal static string Version29 {
            get {
                return ResourceManager.GetString("Version29", resourceCulture);
            }
        }
        
        internal static string Version3 {
            get {
                return ResourceManager.GetString("Version3", resourceCulture);
            }
        }
        
        internal static string Version30 {
            get {
                return ResourceManager.GetString("Version30", resourceCulture);
            }
        }
        
        internal static string Version31 {
            get {
                return ResourceManager.GetString("Version31", resourceCulture);
            }
        }
        
        internal static string Version32 {
            get {
                return ResourceManager.GetString("Version32", resourceCulture);
            }
        }
        
        internal static string Version33 {
            get {
                return ResourceManager.GetString("Version33", resourceCulture);
            }
        }
        
        internal static string Version34 {
            get {
                return ResourceManager.GetString("Version34", resourceCulture);
            }
        }
        
        internal static string Version35 {
            get {
                return ResourceManager.GetString("Version35", resourceCulture);
            }
        }
        
        internal static string Version36 {
            get {
                return ResourceManager.GetString("Version36", resourceCulture);
            }
        }
        
        internal static string Version37 {
            get {
                return ResourceManager.GetString("Version37", resourceCulture);
            }
        }
        
        internal static string Version38 {
            get {
                return ResourceManager.GetString("Version38", resourceCulture);
            }
        }
        
        internal static string Version39 {
            get {
                return ResourceManager.GetString("Version39", resourceCulture);
            }
        }
        
        internal static string Version4 {
            get {
                return ResourceManager.GetString("Version4", resourceCulture);
            }
        }
        
        internal static string Version40 {
            get {
                return ResourceManager.GetString("Version40", resourceCulture);
            }
        }
        
        internal static string Version41 {
            get {
                return ResourceManager.GetString("Version41", resourceCulture);
            }
        }
        
        internal static string Version42 {
            get {
                return ResourceManager.GetString("Version42", resourceCulture);
            }
        }
        
        internal static string Version43 {
            get {
                return ResourceManager.GetString("Version43", resourceCulture);
            }
        }
        
        internal static string Version44 {
            get {
                return ResourceManager.GetString("Version44", resourceCulture);
            }
        }
        
        internal static string Version45 {
            get {
                return ResourceManager.GetString("Version45", resourceCulture);
            }
        }
        
        internal static string Version46 {
            get {
                return ResourceManager.GetString("Version46", resourceCulture);
            }
        }
        
        internal static string Version47 {
            get {
                return ResourceManager.GetString("Version47", resourceCulture);
            }
        }
        
        internal static string Version48 {
            get {
                return ResourceManager.GetString("Version48", resourceCulture);
            }
        }
        
        internal static string Version49 {
            get {
                return ResourceManager.GetString("Version49", resourceCulture);
            }
        }
        
        internal static string Version5 {
            get {
                return ResourceManager.GetString("Version5", resourceCulture);
            }
        }
        
        internal static string Version50 {
            get {
                return ResourceManager.GetString("Version50", resourceCulture);
            }
        }
        
        internal static string Version51 {
            get {
                return ResourceManager.GetString("Version51", resourceCulture);
            }
        }
        
        internal static string Version52 {
            get {
                return ResourceManager.GetString("Version52", resourceCulture);
            }
        }
        
        internal static string Version53 {
            get {
                return ResourceManager.GetString("Version53", resourceCulture);
            }
        }
        
        internal static string Version54 {
            get {
                return ResourceManager.GetString("Version54", resourceCulture);
            }
        }
        
        internal static string Version55 {
            get {
                return ResourceManager.GetString("Version55", resourceCulture);
            }
        }
        
        internal static string Version56 {
            get {
                return ResourceManager.GetString("Version56", resourceCulture);
            }
        }
        
        internal static string Version57 {
            get {
                return ResourceManager.GetString("Version57", resourceCulture);
            }
        }
        
        internal static string Version58 {
            get {
                return ResourceManager.GetString("Version58", resourceCulture);
            }
        }
        
        internal static string Version59 {
            get {
                return ResourceManager.GetString("Version59", resourceCulture);
            }
        }
        
        internal static string Version6 {
            get {
                return ResourceManager.GetString("Version6", resourceCulture);
            }
        }
        
        internal static string Version60 {
            get {
                return ResourceManager.GetString("Version60", resourceCulture);
            }
        }
        
        internal static string Version61 {
            get {
                return ResourceManager.GetString("Version61", resourceCulture);
            }
        }
        
        internal static string Version62 {
            get {
                return ResourceManager.GetString("Version62", resourceCulture);
            }
        }
        
        internal static string Version63 {
            get {
                return ResourceManager.GetString("Version63", resourceCulture);
            }
        }
        
        internal static string Version64 {
            get {
                return ResourceManager.GetString("Version64", resourceCulture);
            }
        }
        
        internal static string Version65 {
            get {
                return ResourceManager.GetString("Version65", resourceCulture);
            }
        }
        
        internal static string Version66 {
            get {
                return ResourceManager.GetString("Version66", resourceCulture);
            }
        }
        
        internal static string Version67 {
            get {
                return ResourceManager.GetString("Version67", resourceCulture);
            }
        }
        
        internal static string Version68 {
            get {
                return ResourceManager.GetString("Version68", resourceCulture);
            }
        }
        
        internal static string Version69 {
            get {
                return ResourceManager.GetString("Version69", resourceCulture);
            }
        }
        
        internal static string Version7 {
            get {
                return ResourceManager.GetString("Version7", resourceCulture);
            }
        }
        
        internal static string Version70 {
            get {
                return ResourceManager.GetString("Version70", resourceCulture);
            }
        }
        
        internal static string Version71 {
            get {
                return ResourceManager.GetString("Version71", resourceCulture);
            }
        }
        
        internal static string Version72 {
            get {
                return ResourceManager.GetString("Version72", resourceCulture);
            }
        }
        
        internal static string Version73 {
            get {
                return ResourceManager.GetString("Version73", resourceCulture);
            }
        }
        
        internal static string Version74 {
            get {
                return ResourceManager.GetString("Version74", resourceCulture);
            }
        }
        
        internal static string Version75 {
            get {
                return ResourceManager.GetString("Version75", resourceCulture);
            }
        }
        
        internal static string Version76 {
            get {
                return ResourceManager.GetString("Version76", resourceCulture);
            }
        }
        
        internal static string Version77 {
            get {
                return ResourceManager.GetString("Version77", resourceCulture);
            }
        }
        
        internal static string Version78 {
            get {
                return ResourceManager.GetString("Version78", resourceCulture);
            }
        }
        
        internal static string Version79 {
            get {
                return ResourceManager.GetString("Version79", resourceCulture);
            }
        }
        
        internal static string Version8 {
            get {
                return ResourceManager.GetString("Version8", resourceCulture);
            }
        }
        
        internal static string Version80 {
            get {
                return ResourceManager.GetString("Version80", resourceCulture);
            }
        }
        
        internal static string Version81 {
            get {
                return ResourceManager.GetString("Version81", resourceCulture);
            }
        }
        
        internal static string Version82 {
            get {
                return ResourceManager.GetString("Version82", resourceCulture);
            }
        }
        
        internal static string Version83 {
            get {
                return ResourceManager.GetString("Version83", resourceCulture);
            }
        }
        
        internal static string Version84 {
            get {
                return ResourceManager.GetString("Version84", resourceCulture);
            }
        }
        
        internal static string Version85 {
            get {
                return ResourceManager.GetString("Version85", resourceCulture);
            }
        }
        
        internal static string Version86 {
            get {
                return ResourceManager.GetString("Version86", resourceCulture);
            }
        }
        
        internal static string Version87 {
            get {
                return ResourceManager.GetString("Version87", resourceCulture);
            }
        }
        
        internal static string Version88 {
            get {
                return ResourceManager.GetString("Version88", resourceCulture);
            }
        }
        
        internal static string Version89 {
            get {
                return ResourceManager.GetString("Version89", resourceCulture);
            }
        }
        
        internal static string Version9 {
            get {
                return ResourceManager.GetString("Version9", resourceCulture);
            }
        }
        
        internal static string Version90 {
            get {
                return ResourceManager.GetString("Version90", resourceCulture);
            }
        }
        
        internal static string Version91 {
            get {
                return ResourceManager.GetString("Version91", resourceCulture);
            }
        }
        
        internal static string Version92 {
            get {
                return ResourceManager.GetString("Version92", resourceCulture);
            }
        }
        
        internal static string Version93 {
            get {
                return ResourceManager.GetString("Version93", resourceCulture);
            }
        }
        
        internal static string Version94 {
            get {
                return ResourceManager.GetString("Version94", resourceCulture);
            }
        }
        
        internal static string Version95 {
            get {
                return ResourceManager.GetString("Version95", resourceCulture);
            }
        }
        
        internal static string Version96 {
            get {
                return ResourceManager.GetString("Version96", resourceCulture);
            }
        }
        
        internal static string Version97 {
            get {
                return ResourceManager.GetString("Version97", resourceCulture);
            }
        }
        
        internal static string Version98 {
            get {
                return ResourceManager.GetString("Version98", resourceCulture);
            }
        }
        
        internal static string Version99 {
            get {
                return ResourceManager.GetString("Version99", resourceCulture);
            }
        }
    }
}
