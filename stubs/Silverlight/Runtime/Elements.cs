// Stand-in for Silverlight's runtime (the plug-in can't be had here): the elements that the
// project's XAML uses, their bindings and events. Layout is not computed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    public class DependencyObject
    {
        public Dispatcher Dispatcher
        {
            get { return Deployment.Current.Dispatcher; }
        }
    }

    public class UIElement : DependencyObject
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T newValue)
        {
            NewValue = newValue;
        }

        public T NewValue { get; private set; }
    }

    public class FrameworkElement : UIElement
    {
        private readonly Dictionary<string, FrameworkElement> names = new Dictionary<string, FrameworkElement>();
        private readonly List<KeyValuePair<PropertyInfo, Binding>> bindings = new List<KeyValuePair<PropertyInfo, Binding>>();
        private object dataContext;
        private bool hasDataContext;

        public string Name { get; set; }

        public FrameworkElement Parent { get; internal set; }

        /// <summary>Inherited from the parent until it is set here.</summary>
        public object DataContext
        {
            get { return hasDataContext ? dataContext : Parent?.DataContext; }
            set
            {
                dataContext = value;
                hasDataContext = true;
                Root.UpdateBindings();
            }
        }

        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Loaded fires only when RaiseLoaded is called; Silverlight raises it on each element as
        /// it enters the tree.
        /// </summary>
        public void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        public object FindName(string name)
        {
            FrameworkElement element;
            return Root.names.TryGetValue(name, out element) ? element : null;
        }

        internal FrameworkElement Root
        {
            get { return Parent == null ? this : Parent.Root; }
        }

        internal void RegisterName(string name, FrameworkElement element)
        {
            names[name] = element;
        }

        /// <summary>The element's logical children.</summary>
        internal virtual IEnumerable<FrameworkElement> LogicalChildren()
        {
            return Enumerable.Empty<FrameworkElement>();
        }

        internal void SetBinding(PropertyInfo property, Binding binding)
        {
            bindings.Add(new KeyValuePair<PropertyInfo, Binding>(property, binding));
            UpdateBindings();
        }

        /// <summary>Sets each bound property of this element and those below it from its source.</summary>
        internal void UpdateBindings()
        {
            foreach (KeyValuePair<PropertyInfo, Binding> b in bindings)
                b.Key.SetValue(this, b.Value.Evaluate(b.Value.ElementName == null ? DataContext : FindName(b.Value.ElementName)));
            foreach (FrameworkElement child in LogicalChildren())
                child.UpdateBindings();
        }
    }

    public class DataTemplate
    {
        internal Xml.Linq.XElement Content { get; set; }
        internal XamlLoader Loader { get; set; }

        /// <summary>A new element from the template, showing the item.</summary>
        public FrameworkElement LoadContent(object item)
        {
            // Silverlight's LoadContent takes no argument and lets the new element inherit its
            // DataContext; here the item is passed in and set as its DataContext.
            FrameworkElement element = (FrameworkElement)Loader.Create(Content, null);
            element.DataContext = item;
            return element;
        }
    }

    public class HierarchicalDataTemplate : DataTemplate
    {
        public Binding ItemsSource { get; set; }
    }
}

namespace System.Windows.Data
{
    public class Binding
    {
        public string Path { get; set; }

        public string ElementName { get; set; }

        /// <summary>Follows the path from the source; null where a step has no value.</summary>
        internal object Evaluate(object source)
        {
            foreach (string step in (Path ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                source = source?.GetType().GetProperty(step)?.GetValue(source);
            return source;
        }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                content = value;
                ((FrameworkElement)value).Parent = this;
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren()
        {
            return content == null ? base.LogicalChildren() : new[] { (FrameworkElement)content };
        }
    }

    public class Panel : FrameworkElement
    {
        /// <summary>
        /// Adding to Children leaves the child's Parent unset, so the child neither inherits the
        /// panel's DataContext nor finds names through its root, unlike Silverlight.
        /// </summary>
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<FrameworkElement> LogicalChildren()
        {
            return Children.Cast<FrameworkElement>();
        }
    }

    public class Canvas : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public class DataGrid : Control
    {
        private object selectedItem;

        public IEnumerable ItemsSource { get; set; }

        /// <summary>Setting it updates what is bound to it, then raises SelectionChanged.</summary>
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                Root.UpdateBindings();
                // SelectionChanged is raised on every set, even for the same item; Silverlight's
                // DataGrid raises it only when the selection actually changes.
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        public event SelectionChangedEventHandler SelectionChanged;
    }

    public class TreeView : Control
    {
        private object selectedItem;

        public IEnumerable ItemsSource { get; set; }

        public DataTemplate ItemTemplate { get; set; }

        /// <summary>Setting it raises SelectedItemChanged.</summary>
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // SelectedItem can be set here; in Silverlight's TreeView it is read-only and
                // follows the items' selection.
                selectedItem = value;
                SelectedItemChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<object>(value));
            }
        }

        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged;

        /// <summary>The tree's items, each shown through the item template, with the items below it.</summary>
        public List<TreeViewItem> Items
        {
            // Each read builds new TreeViewItem objects; in Silverlight, Items holds the data
            // items themselves once ItemsSource is set.
            get { return Generate(ItemsSource, ItemTemplate); }
        }

        private static List<TreeViewItem> Generate(IEnumerable items, DataTemplate template)
        {
            HierarchicalDataTemplate hierarchical = template as HierarchicalDataTemplate;
            return (items ?? new object[0]).Cast<object>().Select(item => new TreeViewItem
            {
                DataContext = item,
                Header = template?.LoadContent(item),
                Items = hierarchical?.ItemsSource == null ? new List<TreeViewItem>()
                    : Generate(hierarchical.ItemsSource.Evaluate(item) as IEnumerable, template)
            }).ToList();
        }
    }

    public class TreeViewItem : Control
    {
        public object Header { get; set; }

        public List<TreeViewItem> Items { get; set; }
    }
}
