// Stand-in for the Welririx platform: reads a view's WebForms markup and builds its controls.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Xml.Linq;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    /// <summary>
    /// Reads the markup of a view (.ascx/.aspx): creates the Inherits class, each wx: control by its tag,
    /// sets its attributes as properties, nests children, and assigns each control to the code-behind
    /// field of the same id.
    /// </summary>
    public static class ViewLoader
    {
        /// <summary>WELRIRIX_WEBROOT, else the WebSite folder beside the running program.</summary>
        public static string WebRoot
        {
            get
            {
                return Environment.GetEnvironmentVariable("WELRIRIX_WEBROOT")
                    ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebSite");
            }
        }

        public static Control Load(string path)
        {
            string text = File.ReadAllText(Path.Combine(WebRoot, path));
            string inherits = Regex.Match(text, "Inherits=\"([^\"]+)\"").Groups[1].Value;
            Type type = ServerApplication.FindType(inherits);
            if (type == null)
                throw new TypeLoadException("No class named " + inherits + " for " + path);

            Control root = (Control)Activator.CreateInstance(type);
            root.ID = Path.GetFileNameWithoutExtension(path);

            string markup = Regex.Replace(text, "<%@.*?%>", "", RegexOptions.Singleline);
            foreach (XElement element in XElement.Parse("<view xmlns:wx=\"wx\">" + markup + "</view>").Elements())
                AddControl(root, root, element);
            return root;
        }

        private static void AddControl(Control root, Control parent, XElement element)
        {
            Type type = typeof(ViewLoader).Assembly.GetType("Welririx.UI.Web.Controls." + element.Name.LocalName, true);
            Control control = (Control)Activator.CreateInstance(type);

            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != "runat"))
            {
                PropertyInfo property = type.GetProperties().First(p => string.Equals(p.Name, attribute.Name.LocalName, StringComparison.OrdinalIgnoreCase));
                property.SetValue(control, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value));
            }

            parent.Controls.Add(control);
            if (parent is Button && control is MenuCommand)
                ((Button)parent).ContextMenu.Add((MenuCommand)control);

            FieldInfo field = control.ID == null ? null : root.GetType().GetField(control.ID, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null)
                field.SetValue(root, control);

            foreach (XElement child in element.Elements())
                AddControl(root, control, child);
        }
    }
}
