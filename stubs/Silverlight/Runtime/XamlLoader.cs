// Stand-in for Silverlight's XAML reader (the plug-in can't be had here): creates the elements of
// a component's XAML, names them, sets their attributes, applies {Binding} and hooks each event
// to the component's handler of that name. Only what the project's XAML uses.
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Builds a component's objects from its embedded XAML by reflection: Load finds the resource,
    /// Fill sets attributes and walks child elements, and Create makes each nested element through
    /// Resolve, keeping the root component for names and handlers. Unlike Silverlight's loader,
    /// attached properties and markup extensions other than {Binding} are not applied, and a
    /// DataTemplate keeps its raw XML and this loader rather than parsed content.
    /// </summary>
    internal class XamlLoader
    {
        private static readonly XNamespace Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private readonly object component;

        private XamlLoader(object component)
        {
            this.component = component;
        }

        /// <summary>Reads the XAML that the build embedded as "/Assembly;component/Path".</summary>
        public static void Load(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            using (Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
                new XamlLoader(component).Fill(component, XElement.Load(stream));
        }

        internal object Create(XElement element, FrameworkElement parent)
        {
            object created = Activator.CreateInstance(Resolve(element.Name));
            if (created is FrameworkElement)
                ((FrameworkElement)created).Parent = parent;
            Fill(created, element);
            return created;
        }

        private static Type Resolve(XName name)
        {
            string ns = name.NamespaceName;
            string[] candidates = ns == Presentation.NamespaceName
                ? new[] { "System.Windows.Controls", "System.Windows", "System.Windows.Data" }
                : new[] { ns.Substring("clr-namespace:".Length).Split(';')[0] };
            Type type = candidates.SelectMany(c => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(c + "." + name.LocalName)))
                .FirstOrDefault(t => t != null);
            if (type == null)
                throw new InvalidOperationException("Unknown XAML element " + name);
            return type;
        }

        private void Fill(object target, XElement element)
        {
            Type type = target.GetType();
            FrameworkElement framework = target as FrameworkElement;
            // Attached properties (Canvas.Top) only place the element: layout is not computed.
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != X + "Class" && !a.Name.LocalName.Contains('.')))
            {
                if (attribute.Name == X + "Name")
                {
                    framework.Name = attribute.Value;
                    ((FrameworkElement)component).RegisterName(attribute.Value, framework);
                    continue;
                }
                EventInfo handled = type.GetEvent(attribute.Name.LocalName);
                if (handled != null)
                {
                    MethodInfo handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, component, handler));
                    continue;
                }
                PropertyInfo property = type.GetProperty(attribute.Name.LocalName);
                if (attribute.Value.StartsWith("{Binding"))
                {
                    Binding binding = ParseBinding(attribute.Value);
                    if (property.PropertyType == typeof(Binding))
                        property.SetValue(target, binding);
                    else
                        framework.SetBinding(property, binding);
                }
                else
                    property.SetValue(target, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value));
            }

            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    PropertyInfo property = type.GetProperty(child.Name.LocalName.Split('.')[1]);
                    foreach (XElement value in child.Elements())
                        property.SetValue(target, Create(value, framework));
                }
                else if (target is DataTemplate)
                {
                    ((DataTemplate)target).Content = child;
                    ((DataTemplate)target).Loader = this;
                }
                else if (target is Panel)
                    ((Panel)target).Children.Add((UIElement)Create(child, framework));
                else
                    ((UserControl)target).Content = (UIElement)Create(child, framework);
            }
        }

        /// <summary>{Binding Path}, or {Binding ElementName=Name, Path=Path}.</summary>
        private static Binding ParseBinding(string markup)
        {
            Binding binding = new Binding();
            foreach (string part in markup.Substring("{Binding".Length).TrimEnd('}').Split(',').Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                string[] pair = part.Split('=');
                if (pair.Length == 1)
                    binding.Path = pair[0];
                else if (pair[0].Trim() == "ElementName")
                    binding.ElementName = pair[1].Trim();
                else
                    binding.Path = pair[1].Trim();
            }
            return binding;
        }
    }
}
