// Stands in for Android.Content and Android.Content.Res: contexts, intents and the app's resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public Res.Resources Resources => Res.Resources.App;
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
    }

    public class Intent : Java.Lang.Object
    {
        private readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Type Component { get; }

        /// <summary>Host: the activity this intent starts, giving back its result code and data.</summary>
        internal Func<(Result, Intent)> Target { get; set; }

        public Intent AddFlags(ActivityFlags flags) => this;

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value : null;
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: ids come from its Resource class, values from the res/ folder that
    /// the app ships beside its assembly.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        private readonly Assembly app;

        internal Resources(Assembly app)
        {
            this.app = app;
        }

        internal static Resources App { get; set; }

        // A 1080x1920 phone at 420 dpi.
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics
        {
            WidthPixels = 1080,
            HeightPixels = 1920,
            Density = 2.625f,
        };

        public Color GetColor(int id)
        {
            var name = NameOf("Color", id);
            var values = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "res", "values"), "*.xml")
                .SelectMany(f => XDocument.Load(f).Root.Elements("color"));
            var hex = values.First(e => (string)e.Attribute("name") == name).Value.Trim().TrimStart('#');
            return new Color((int)Convert.ToUInt32(hex.Length == 6 ? "FF" + hex : hex, 16));
        }

        public Drawable GetDrawable(int id) => new Drawable { ResourceName = NameOf("Drawable", id) };

        /// <summary>The id of a resource by its name (file extension ignored), 0 if none.</summary>
        public int GetIdentifier(string name, string type)
        {
            var field = ResourceClass(type)?.GetField(Path.GetFileNameWithoutExtension(name));
            return field == null ? 0 : (int)field.GetValue(null);
        }

        private Type ResourceClass(string type) => app.GetTypes().FirstOrDefault(t => t.Name == type && t.DeclaringType?.Name == "Resource");

        private string NameOf(string type, int id)
        {
            var field = ResourceClass(type)?.GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetValue(null) == id);
            return field?.Name ?? throw new Exception($"Resources$NotFoundException: {type} 0x{id:x}");
        }
    }
}
