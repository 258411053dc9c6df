/*
 * Abstract base for search engines whose settings are a typed config object stored as a JSON
 * string. SetConfig(string) deserializes the text into Config, and GetConfig() serializes it back,
 * so a stored value round-trips through the one typed property. When name, id, icons or area are
 * not set, fixed fallbacks are returned. Subclasses supply only the rank lookup.
 */
using System;
using RankTracker.Core.Engine;
using X.CommLib.Miscellaneous;
using X.CommLib.Logs;
using System.Threading;

namespace RankTracker.Ui.Engine {
    /// <summary>
    /// TConfig and TConfigControl are built with Activator.CreateInstance&lt;T&gt;, which needs a
    /// public parameterless constructor. There is no new() constraint, so a type without one fails
    /// when the call runs, not when the code compiles.
    /// </summary>
    public abstract class ConfigEngineImpl<TConfig, TConfigControl>: NormalLogginger, IEngine
        where TConfig : IConfig
        where TConfigControl : IConfigControl {
        /// <summary>
        /// Protected so subclasses can assign it directly. The Area property supplies the fallback
        /// when it is blank.
        /// </summary>
        protected string area;
        public abstract RankData[] GetRankInfos(string keyword, CancellationToken token, bool sleepBefore);


        public TConfig Config { get; protected set; }

        private string engineId;
        private string engineName;
        private System.Drawing.Image icon;
        private System.Drawing.Image smallImage;

        /// <summary>
        /// Falls back to EngineId, which itself falls back to the concrete type name. A subclass
        /// BaiDuEngine that sets neither value therefore shows "BaiDuEngine" as both name and id.
        /// </summary>
        public string EngineName {
            get {
                if (string.IsNullOrWhiteSpace(engineName)) {
                    return EngineId;
                }
                return engineName;
            }
            set {
                this.engineName = value;
            }
        }

        /// <summary>
        /// Used as the key for stored engine config and for the work-engine list. GetType() reports
        /// the runtime subclass, not this base.
        /// </summary>
        public string EngineId {
            get {
                if (string.IsNullOrWhiteSpace(engineId)) {
                    return this.GetType().Name;
                }
                return engineId;
            }
            set {
                this.engineId = value;
            }
        }

        public System.Drawing.Image SmallIcon {
            get {
                return smallImage ?? Core.Properties.Resources.search16;
            }
            set {
                this.smallImage = value;
            }
        }

        public System.Drawing.Image Icon {
            get {
                return icon ?? Core.Properties.Resources.search540;
            }
            set {
                this.icon = value;
            }

        }

        /// <summary>
        /// Never returns blank, so every engine built on this base is grouped under a real key, or
        /// this placeholder, rather than the list control's own fallback.
        /// </summary>
        public string Area {
            get {
                if (!string.IsNullOrWhiteSpace(area)) {
                    return area;
                }
                return "未知";
            }
            set {
                this.area = value;
            }
        }

        /// <summary>
        /// A null parse result is replaced by a default TConfig, so Config is non-null after any
        /// call that does not throw.
        /// </summary>
        public void SetConfig(string config) {
            TConfig loadConfig = ObjectDetailOutput.LoadFromJsonString<TConfig>(config);
            if (loadConfig == null) {
                loadConfig = Activator.CreateInstance<TConfig>();
            }
            this.Config = loadConfig;
        }

        public IConfigControl CreateControl() {
            return Activator.CreateInstance<TConfigControl>();
        }

        IConfig IEngine.Config {
            get { return Config; }
        }

        /// <summary>
        /// Returns an empty string when SetConfig has not run yet.
        /// </summary>
        public string GetConfig() {
            if (Config == null) {
                return string.Empty;
            }
            return (new ObjectDetailOutput(Config)).SaveToJsonString();
        }
    }
}
