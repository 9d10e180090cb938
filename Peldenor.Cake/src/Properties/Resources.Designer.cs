namespace Peldenor.Cake.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Peldenor.Cake.Properties.Resources", typeof(Resources).Assembly);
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
        public static string ChannelRate_1000Hz {
            get {
                return ResourceManager.GetString("ChannelRate_1000Hz", resourceCulture);
            }
        }

        public static string ChannelRate_10Hz {
            get {
                return ResourceManager.GetString("ChannelRate_10Hz", resourceCulture);
            }
        }
        public static string ChannelRate_160Hz {
            get {
                return ResourceManager.GetString("ChannelRate_160Hz", resourceCulture);
            }
        }
        public static string ChannelRate_20Hz {
            get {
                return ResourceManager.GetString("ChannelRate_20Hz", resourceCulture);
            }
        }
        public static string ChannelRate_320Hz {
            get {
                return ResourceManager.GetString("ChannelRate_320Hz", resourceCulture);
            }
        }

        public static string ChannelRate_40Hz {
            get {
                return ResourceManager.GetString("ChannelRate_40Hz", resourceCulture);
            }
        }

        public static string ChannelRate_5Hz {
            get {
                return ResourceManager.GetString("ChannelRate_5Hz", resourceCulture);
            }
        }

        public static string ChannelRate_640Hz {
            get {
                return ResourceManager.GetString("ChannelRate_640Hz", resourceCulture);
            }
        }

        public static string ChannelRate_80Hz {
            get {
                return ResourceManager.GetString("ChannelRate_80Hz", resourceCulture);
            }
        }

        public static string ChannelRate_OncePer10Minutes {
            get {
                return ResourceManager.GetString("ChannelRate_OncePer10Minutes", resourceCulture);
            }
        }

        public static string ChannelRate_OncePer10Seconds {
            get {
                return ResourceManager.GetString("ChannelRate_OncePer10Seconds", resourceCulture);
            }
        }

        public static string ChannelRate_OncePer15Minutes {
            get {
                return ResourceManager.GetString("ChannelRate_OncePer15Minutes", resourceCulture);
            }
        }

        public static string ChannelRate_OncePer15Seconds {
            get {
                return ResourceManager.GetString("ChannelRate_OncePer15Seconds", resourceCulture);
            }
        }

        public static string ChannelRate_OncePer30Minutes {
            get {
                return ResourceManager.GetString("ChannelRate_OncePer30Minutes", resourceCulture);
            }
        }

        public static string ChannelRate_OncePer5Minutes {
            get {
                return ResourceManager.GetString("ChannelRate_OncePer5Minutes", resourceCulture);
            }
        }

        public static string ChannelRate_OncePer5Seconds {
            get {
                return ResourceManager.GetString("ChannelRate_OncePer5Seconds", resourceCulture);
            }
        }

        public static string ChannelRate_OncePerMinute {
            get {
                return ResourceManager.GetString("ChannelRate_OncePerMinute", resourceCulture);
            }
        }

        public static string ChannelRate_OncePerSecond {
            get {
                return ResourceManager.GetString("ChannelRate_OncePerSecond", resourceCulture);
            }
        }

        public static string ChannelRate_OncerPer30Seconds {
            get {
                return ResourceManager.GetString("ChannelRate_OncerPer30Seconds", resourceCulture);
            }
        }

        public static string PressureReferenceTypeAbbreviation_Absolute {
            get {
                return ResourceManager.GetString("PressureReferenceTypeAbbreviation_Absolute", resourceCulture);
            }
        }

        public static string PressureReferenceTypeAbbreviation_Differential {
            get {
                return ResourceManager.GetString("PressureReferenceTypeAbbreviation_Differential", resourceCulture);
            }
        }

        public static string PressureReferenceTypeAbbreviation_Gauge {
            get {
                return ResourceManager.GetString("PressureReferenceTypeAbbreviation_Gauge", resourceCulture);
            }
        }

        public static string PressureReferenceTypeAbbreviation_Vacuum {
            get {
                return ResourceManager.GetString("PressureReferenceTypeAbbreviation_Vacuum", resourceCulture);
            }
        }

        public static string SampleRate_Sps10 {
            get {
                return ResourceManager.GetString("SampleRate_Sps10", resourceCulture);
            }
        }

        public static string SampleRate_Sps1000 {
            get {
                return ResourceManager.GetString("SampleRate_Sps1000", resourceCulture);
            }
        }

        public static string SampleRate_Sps160 {
            get {
                return ResourceManager.GetString("SampleRate_Sps160", resourceCulture);
            }
        }

        public static string SampleRate_Sps20 {
            get {
                return ResourceManager.GetString("SampleRate_Sps20", resourceCulture);
            }
        }

        public static string SampleRate_Sps320 {
            get {
                return ResourceManager.GetString("SampleRate_Sps320", resourceCulture);
            }
        }

        public static string SampleRate_Sps40 {
            get {
                return ResourceManager.GetString("SampleRate_Sps40", resourceCulture);
            }
        }

        public static string SampleRate_Sps5 {
            get {
                return ResourceManager.GetString("SampleRate_Sps5", resourceCulture);
            }
        }

        public static string SampleRate_Sps640 {
            get {
                return ResourceManager.GetString("SampleRate_Sps640", resourceCulture);
            }
        }

        public static string SampleRate_Sps80 {
            get {
                return ResourceManager.GetString("SampleRate_Sps80", resourceCulture);
            }
        }

        public static string UomAbbreviation_Bar {
            get {
                return ResourceManager.GetString("UomAbbreviation_Bar", resourceCulture);
            }
        }

        public static string UomAbbreviation_DegreeCelsius {
            get {
                return ResourceManager.GetString("UomAbbreviation_DegreeCelsius", resourceCulture);
            }
        }

        public static string UomAbbreviation_DegreeFahrenheit {
            get {
                return ResourceManager.GetString("UomAbbreviation_DegreeFahrenheit", resourceCulture);
            }
        }

        public static string UomAbbreviation_FeetOfWaterAt4C {
            get {
                return ResourceManager.GetString("UomAbbreviation_FeetOfWaterAt4C", resourceCulture);
            }
        }

        public static string UomAbbreviation_Gram {
            get {
                return ResourceManager.GetString("UomAbbreviation_Gram", resourceCulture);
            }
        }

        public static string UomAbbreviation_Hectopascal {
            get {
                return ResourceManager.GetString("UomAbbreviation_Hectopascal", resourceCulture);
            }
        }

        public static string UomAbbreviation_InchesOfMercury {
            get {
                return ResourceManager.GetString("UomAbbreviation_InchesOfMercury", resourceCulture);
            }
        }

        public static string UomAbbreviation_InchesOfWaterAt4C {
            get {
                return ResourceManager.GetString("UomAbbreviation_InchesOfWaterAt4C", resourceCulture);
            }
        }

        public static string UomAbbreviation_Kelvin {
            get {
                return ResourceManager.GetString("UomAbbreviation_Kelvin", resourceCulture);
            }
        }

        public static string UomAbbreviation_Kilogram {
            get {
                return ResourceManager.GetString("UomAbbreviation_Kilogram", resourceCulture);
            }
        }

        public static string UomAbbreviation_Kilonewton {
            get {
                return ResourceManager.GetString("UomAbbreviation_Kilonewton", resourceCulture);
            }
        }

        public static string UomAbbreviation_Kilopascal {
            get {
                return ResourceManager.GetString("UomAbbreviation_Kilopascal", resourceCulture);
            }
        }

        public static string UomAbbreviation_MetricTonne {
            get {
                return ResourceManager.GetString("UomAbbreviation_MetricTonne", resourceCulture);
            }
        }

        public static string UomAbbreviation_Millibar {
            get {
                return ResourceManager.GetString("UomAbbreviation_Millibar", resourceCulture);
            }
        }

        public static string UomAbbreviation_MillimetersOfMercury {
            get {
                return ResourceManager.GetString("UomAbbreviation_MillimetersOfMercury", resourceCulture);
            }
        }

        public static string UomAbbreviation_Newton {
            get {
                return ResourceManager.GetString("UomAbbreviation_Newton", resourceCulture);
            }
        }

        public static string UomAbbreviation_NewtonMeter {
            get {
                return ResourceManager.GetString("UomAbbreviation_NewtonMeter", resourceCulture);
            }
        }

        public static string UomAbbreviation_Ounce {
            get {
                return ResourceManager.GetString("UomAbbreviation_Ounce", resourceCulture);
            }
        }

        public static string UomAbbreviation_OunceInch {
            get {
                return ResourceManager.GetString("UomAbbreviation_OunceInch", resourceCulture);
            }
        }

        public static string UomAbbreviation_Pascal {
            get {
                return ResourceManager.GetString("UomAbbreviation_Pascal", resourceCulture);
            }
        }

        public static string UomAbbreviation_Pound {
            get {
                return ResourceManager.GetString("UomAbbreviation_Pound", resourceCulture);
            }
        }

        public static string UomAbbreviation_PoundInch {
            get {
                return ResourceManager.GetString("UomAbbreviation_PoundInch", resourceCulture);
            }
        }

        public static string UomAbbreviation_Psi {
            get {
                return ResourceManager.GetString("UomAbbreviation_Psi", resourceCulture);
            }
        }

        public static string UomAbbreviation_RelativeHumidity {
            get {
                return ResourceManager.GetString("UomAbbreviation_RelativeHumidity", resourceCulture);
            }
        }

        public static string UomAbbreviation_Torr {
            get {
                return ResourceManager.GetString("UomAbbreviation_Torr", resourceCulture);
            }
        }

        public static string UomAbbreviation_Unitless {
            get {
                return ResourceManager.GetString("UomAbbreviation_Unitless", resourceCulture);
            }
        }
    }
}
