/*
 * Checks that every {Binding} path in the desktop's XAML names a public property of the type the
 * binding sees. The constructor indexes all types of the built assemblies and each XAML view whose
 * x:Class is one of them. Views are paired with view models, then CheckView and Walk descend each
 * view's elements, tracking the data context, the item type an ItemsSource sets and any nested
 * view, while Check follows each path property by property. Misses go to _errors, resolved
 * properties to _bound and walked view and view model pairs to _visited, which the shell test
 * reads afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Xunit;

namespace ZenmeRex.Desktop.Tests
{
    /// <summary>
    /// The desktop's views joined to their view models, read without WPF: the XAML as XML, the built
    /// assemblies through Cecil. A view's view model is the one the UI visualizer shows it for (by
    /// name or registration), its constructor's, the one its code-behind sets as DataContext, the one
    /// a catel:UserControl makes by name, or the one of the place a parent view puts it.
    /// </summary>
    public class ViewBindingTests
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// Parts are project folders whose src trees hold the XAML; Assemblies are the built files
        /// read from the test's output folder.
        /// </summary>
        private static readonly string[] Parts = { "ZenmeRex.Desktop", "ThermalImaging.Plugin", "ZenmeRex.UserControls" };
        private static readonly string[] Assemblies = { "ZenmeRex.exe", "ThermalImaging.Plugin.dll", "ZenmeRex.UserControls.dll" };

        /// <summary>
        /// Every type of the three assemblies by full name, nested ones written Outer+Inner as in
        /// x:Class; Find looks here before resolving elsewhere.
        /// </summary>
        private readonly Dictionary<string, TypeDefinition> _types = new Dictionary<string, TypeDefinition>();
        /// <summary>
        /// Root element of each XAML file whose x:Class is a loaded type, keyed by that class name.
        /// </summary>
        private readonly Dictionary<string, XElement> _views = new Dictionary<string, XElement>();
        /// <summary>
        /// Each view's path relative to the solution folder, used in error text and as the prefix
        /// of _named keys.
        /// </summary>
        private readonly Dictionary<string, string> _files = new Dictionary<string, string>();
        /// <summary>
        /// view@viewmodel pairs already walked, so each pair is checked once and views reached from
        /// several places do not loop.
        /// </summary>
        private readonly HashSet<string> _visited = new HashSet<string>();
        private readonly List<string> _errors = new List<string>();
        /// <summary>
        /// Type.Property of every property a binding path reached, read by the shell test.
        /// </summary>
        private readonly HashSet<string> _bound = new HashSet<string>();
        /// <summary>
        /// file#name of each x:Name element, mapped to the data context it has, for ElementName
        /// bindings to DataContext.X.
        /// </summary>
        private readonly Dictionary<string, TypeDefinition> _named = new Dictionary<string, TypeDefinition>();
        /// <summary>
        /// Type of the last property Check resolved; Walk clears it before each attribute and reads
        /// it for ItemsSource.
        /// </summary>
        private TypeReference _lastPropertyType;
        /// <summary>
        /// DataContext of the view CheckView last entered, as its place gives it; a named root
        /// element records it.
        /// </summary>
        private TypeDefinition _place;

        public ViewBindingTests()
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            var resolver = new DefaultAssemblyResolver();
            resolver.AddSearchDirectory(bin);
            // The resolver searches the output folder, so base types and interfaces from
            // referenced assemblies can be resolved later; Cecil writes nested names with '/',
            // changed to '+' for the keys.
            foreach (var module in Assemblies.Select(a => ModuleDefinition.ReadModule(Path.Combine(bin, a), new ReaderParameters { AssemblyResolver = resolver })))
                foreach (var type in module.GetTypes())
                    _types[type.FullName.Replace('/', '+')] = type;
            var root = new DirectoryInfo(bin);
            // Climbs from the output folder to the solution folder, the one holding ZenmeRex.slnx.
            while (!File.Exists(Path.Combine(root.FullName, "ZenmeRex.slnx")))
                root = root.Parent;
            foreach (var file in Parts.SelectMany(p => Directory.GetFiles(Path.Combine(root.FullName, p, "src"), "*.xaml", SearchOption.AllDirectories)))
            {
                var xaml = XDocument.Load(file).Root;
                var name = (string)xaml.Attribute(Xaml + "Class");
                // Files without x:Class, such as resource dictionaries, and classes outside the
                // three assemblies are skipped.
                if (name != null && _types.ContainsKey(name))
                {
                    _views[name] = xaml;
                    // The +1 drops the separator: root /r and file /r/P/src/V.xaml give
                    // P/src/V.xaml.
                    _files[name] = file.Substring(root.FullName.Length + 1);
                }
            }
        }

        [Fact]
        public void EveryBindingOfAViewNamesAMemberOfItsViewModel()
        {
            // Pairs come from the visualizer and from each view's own view model; a pair stays
            // only when a view model was found and the view's XAML is loaded.
            var shown = UiVisualizerWindows().Concat(_views.Keys.Select(v => (View: v, ViewModel: OwnViewModel(_types[v]))))
                .Where(p => p.ViewModel != null && _views.ContainsKey(p.View)).ToList();
            // Guards against a pairing that finds nothing: the shell's view must be among the
            // pairs.
            Assert.Contains(shown, p => p.View == "ZenmeRex.Desktop.Views.MasterView");
            foreach (var (view, viewModel) in shown)
                CheckView(view, viewModel);
            // All errors are reported together; Distinct drops repeats from views reached through
            // several places.
            Assert.True(_errors.Count == 0, string.Join(Environment.NewLine, _errors.Distinct()));
        }

        [Fact]
        public void FromTheShellTheBindingsReachEachJob()
        {
            // The walk from the shell fills _bound and _visited for the checks below; xUnit makes
            // a fresh instance per test, so both start empty.
            CheckView("ZenmeRex.Desktop.Views.MasterView", _types["ZenmeRex.Desktop.ViewModels.MasterViewModel"]);
            foreach (var job in new[]
            {
                "ZenmeRex.Desktop.ViewModels.SignInViewModel.SignIn", "ZenmeRex.Desktop.ViewModels.RegisterViewModel.CreateAccount",
                "ZenmeRex.Desktop.ViewModels.StartViewModel.ShowRegister", "ZenmeRex.Desktop.ViewModels.MainViewModel.OpenSettings",
                "ZenmeRex.Desktop.ViewModels.MainViewModel.SignOut", "ZenmeRex.Desktop.ViewModels.MainViewModel.ToolsTabViewModel",
                "ZenmeRex.Desktop.ViewModels.MainViewModel.AssetsTabControlViewModel", "ZenmeRex.Desktop.ViewModels.MainViewModel.ReportsTabViewModelInstance",
                "ZenmeRex.Desktop.ViewModels.ReportTemplatesViewModel.IsSelected", "ZenmeRex.Desktop.ViewModels.ReportTemplatesViewModel.GroupDelete",
                "ZenmeRex.Desktop.ViewModels.ReportTemplateViewModel.CheckCommand", "ZenmeRex.Desktop.ViewModels.ReportTemplateViewModel.UnCheckCommand",
                "ZenmeRex.Desktop.ViewModels.ReportTemplateViewModel.EditCommand", "ZenmeRex.Desktop.ViewModels.ReportTemplateViewModel.DuplicateCommand",
                "ZenmeRex.Desktop.ViewModels.ReportTemplateViewModel.DeleteCommand", "ZenmeRex.Desktop.ViewModels.ReportTemplateViewModel.Id",
                "ZenmeRex.Desktop.ViewModels.ToolsTabViewModel.CoachMarkOkCommand", "ZenmeRex.Desktop.ViewModels.ToolsTabViewModel.CoachMarkEndCommand",
                "ZenmeRex.Desktop.ViewModels.MeasurementsTabViewModel.MeasurementClick", "ZenmeRex.Desktop.ViewModels.MainViewModel.UserNameRightClickClicked",
            })
                Assert.True(_bound.Contains(job), job + " is bound nowhere the shell leads to");
            foreach (var view in new[] { "UserControls.MeasurementsTab@ViewModels.MeasurementsTabViewModel", "UserControls.ReportsControl@ViewModels.ReportsViewModel" })
                Assert.Contains("ZenmeRex.Desktop." + view.Replace("@", "@ZenmeRex.Desktop."), _visited);
        }

        /// <summary>The windows the UI visualizer shows for a view model: registered, or found by its name.</summary>
        private IEnumerable<(string View, TypeDefinition ViewModel)> UiVisualizerWindows()
        {
            // Every method body of the loaded types is scanned for calls named Register declared
            // on a Catel.Services type.
            foreach (var method in _types.Values.SelectMany(t => t.Methods).Where(m => m.HasBody))
                foreach (var call in method.Body.Instructions.Where(i => i.Operand is MethodReference m && m.Name == "Register"))
                {
                    var callee = (MethodReference)call.Operand;
                    if (!callee.DeclaringType.FullName.StartsWith("Catel.Services"))
                        continue;
                    // A generic Register with two type arguments gives them directly; otherwise
                    // the two typeof operands just before the call are taken, reversed because
                    // Before reads backwards. The first is taken as the view model, the second as
                    // the view.
                    var pair = callee is GenericInstanceMethod generic && generic.GenericArguments.Count == 2
                        ? generic.GenericArguments.ToList()
                        : Before(call).Where(i => i.OpCode == OpCodes.Ldtoken).Take(2).Select(i => (TypeReference)i.Operand).Reverse().ToList();
                    // A pair is yielded only when Find turns its first type into a definition.
                    if (pair.Count == 2 && Find(pair[0]) is TypeDefinition registered)
                        yield return (pair[1].FullName.Replace('/', '+'), registered);
                }
            foreach (var viewModel in _types.Values.Where(IsViewModel))
            {
                // Name match: ZenmeRex.Desktop.ViewModels.SettingsViewModel becomes
                // ZenmeRex.Desktop.Views.Settings, then SettingsView, SettingsWindow and Settings
                // are tried in that order and the first loaded view is used.
                var name = viewModel.FullName.Replace(".ViewModels.", ".Views.");
                name = name.EndsWith("ViewModel") ? name.Substring(0, name.Length - "ViewModel".Length) : name;
                var window = new[] { name + "View", name + "Window", name }.FirstOrDefault(_views.ContainsKey);
                if (window != null)
                    yield return (window, viewModel);
            }
        }

        private static IEnumerable<Instruction> Before(Instruction instruction)
        {
            // Walks back from the call to the previous call, passing over GetTypeFromHandle, which
            // typeof emits after each ldtoken, so both typeof operands of the call are reached.
            for (var i = instruction.Previous; i != null && (i.OpCode.FlowControl != FlowControl.Call || ((MethodReference)i.Operand).Name == "GetTypeFromHandle"); i = i.Previous)
                yield return i;
        }

        /// <summary>The view model a view holds whatever its place: its constructor's, the one its code-behind sets, or a catel:UserControl's by name.</summary>
        private TypeDefinition OwnViewModel(TypeDefinition view)
        {
            // The first instance constructor with a body that gives an answer decides: a parameter
            // typed as a view model comes first, then the value assigned to DataContext.
            foreach (var constructor in view.Methods.Where(m => m.IsConstructor && !m.IsStatic && m.HasBody))
            {
                var parameter = constructor.Parameters.Select(p => Find(p.ParameterType)).FirstOrDefault(IsViewModel);
                if (parameter != null)
                    return parameter;
                // Only the first DataContext assignment, and the one instruction loading its
                // value, are read.
                var set = constructor.Body.Instructions.FirstOrDefault(i => i.Operand is MethodReference m && m.Name == "set_DataContext");
                var value = set?.Previous;
                // this as DataContext makes the view its own view model.
                if (value?.OpCode == OpCodes.Ldarg_0)
                    return view;
                if (value?.OpCode == OpCodes.Newobj)
                    return Find(((MethodReference)value.Operand).DeclaringType);
                if (value?.Operand is FieldReference field)
                    return Find(field.FieldType);
                // ldarg.1 to ldarg.3 name the first three declared parameters: ldarg.2 gives
                // Parameters[1], since Parameters leaves out this.
                if (value?.OpCode.Code >= Code.Ldarg_1 && value.OpCode.Code <= Code.Ldarg_3)
                    return Find(constructor.Parameters[value.OpCode.Code - Code.Ldarg_1].ParameterType);
            }
            // Failing that, a view whose XAML root is a catel:UserControl gets its view model by
            // name.
            if (_views.TryGetValue(view.FullName, out var xaml) && xaml.Name.NamespaceName == "http://schemas.catelproject.com")
            {
                // UserControls and Views become ViewModels, and each suffix the name ends with is
                // cut before ViewModel is added: for ...ViewModels.MeasurementsTabControl the
                // empty suffix gives MeasurementsTabControlViewModel and Control gives
                // MeasurementsTabViewModel; the first view model found wins.
                var name = view.FullName.Replace(".UserControls.", ".ViewModels.").Replace(".Views.", ".ViewModels.");
                return new[] { "", "UserControl", "Control", "View" }.Where(name.EndsWith)
                    .Select(s => Find(name.Substring(0, name.Length - s.Length) + "ViewModel")).FirstOrDefault(IsViewModel);
            }
            return null;
        }

        /// <summary>
        /// place is the context where a parent puts the view; ancestors maps each enclosing view to
        /// the DataContext its root has, for RelativeSource lookups.
        /// </summary>
        private void CheckView(string view, TypeDefinition context, Dictionary<string, TypeDefinition> ancestors = null, TypeDefinition place = null)
        {
            // A catel:UserControl shows its view model on its content; its own DataContext stays the one of its place.
            var catel = _views[view].Name.NamespaceName == "http://schemas.catelproject.com";
            // Copied so that a view's entry is seen only below it, not by its siblings.
            ancestors = new Dictionary<string, TypeDefinition>(ancestors ?? new Dictionary<string, TypeDefinition>()) { [view] = catel ? place : context };
            _place = ancestors[view];
            // A pair already walked is skipped.
            if (_visited.Add(view + "@" + context.FullName))
                Walk(_views[view], context, null, _files[view], ancestors);
        }

        /// <summary>
        /// item is the type of the items of the nearest ItemsSource above, which templates and item
        /// parts take as their context; a null context leaves the bindings below unchecked.
        /// </summary>
        private void Walk(XElement element, TypeDefinition context, TypeDefinition item, string file, Dictionary<string, TypeDefinition> ancestors)
        {
            var local = element.Name.LocalName;
            if (local == "DataTemplate" || local == "HierarchicalDataTemplate")
            {
                var dataType = Regex.Match((string)element.Attribute("DataType") ?? "", @"\{x:Type\s+(?:Type=)?([\w:]+)\}");
                // A DataType of {x:Type p:Foo} gives Foo through its prefix; without one the
                // template takes the item type.
                context = dataType.Success ? Find(ClrName(element, dataType.Groups[1].Value)) : item;
            }
            else if (local.Contains("."))
            {
                // ItemTemplate, ItemContainerStyle, Columns, CellTemplate...: the items; resources and styles: not known.
                context = Regex.IsMatch(local, @"\.(Item\w*|Columns|\w*Template)$") ? item : Regex.IsMatch(local, @"\.(Resources|Style)$") ? null : context;
            }
            var dataContext = element.Attribute("DataContext");
            // The DataContext binding is checked against the outer context, and its result becomes
            // the context of this element and those below; a DataContext that is not a binding
            // gives null.
            if (dataContext != null)
                context = Check(context, (string)dataContext, file, element, ancestors);
            var elementName = (string)element.Attribute(Xaml + "Name");
            if (elementName != null)
                _named[file + "#" + elementName] = element.Parent == null ? _place : context;
            TypeDefinition items = null;
            // Every other attribute, xmlns declarations aside, goes through Check; values that are
            // not bindings return null and are ignored.
            foreach (var attribute in element.Attributes().Where(a => a != dataContext && !a.IsNamespaceDeclaration))
            {
                _lastPropertyType = null;
                Check(context, attribute.Value, file, element, ancestors);
                // An ItemsSource bound to ObservableCollection<RowViewModel> gives RowViewModel as
                // the children's item type.
                if (attribute.Name.LocalName == "ItemsSource")
                    items = ElementType(_lastPropertyType);
            }
            var viewName = ClrName(element, element.Name);
            // An element that is a loaded view, other than this file's root, is a nested view,
            // checked with its own view model or else the current context, with the current
            // context as its place.
            if (viewName != null && _views.ContainsKey(viewName) && element.Parent != null)
            {
                var own = OwnViewModel(_types[viewName]) ?? context;
                if (own != null)
                    CheckView(viewName, own, ancestors, context);
            }
            // Children take the item type set here, or else the inherited one.
            foreach (var child in element.Elements())
                Walk(child, context, items ?? item, file, ancestors);
        }

        /// <summary>
        /// Checks the {Binding Path} of a value against the context (or, for DataContext.X of an
        /// ancestor view found by RelativeSource, against that view's) and gives the type the path leads to.
        /// </summary>
        private TypeDefinition Check(TypeDefinition context, string value, string file, XElement element, Dictionary<string, TypeDefinition> ancestors)
        {
            // Only a value that is entirely {Binding ...} is checked; other markup and literal
            // text return null.
            var binding = Regex.Match(value, @"^\{Binding\s*(.*)\}$", RegexOptions.Singleline);
            if (!binding.Success)
                return null;
            // Splits on commas outside nested braces: A, Converter={StaticResource c} gives A and
            // Converter={StaticResource c}.
            var parts = Regex.Split(binding.Groups[1].Value, @",(?![^{]*\})").Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
            // The path is the Path= part or the first part without '=': A.B, Mode=OneWay gives
            // A.B.
            var path = parts.Select(p => p.StartsWith("Path=") ? p.Substring(5) : p).FirstOrDefault(p => !p.Contains("="));
            var ancestor = Regex.Match(value, @"AncestorType=\{x:Type\s+([\w:]+)\}");
            if (ancestor.Success && path != null && path.StartsWith("DataContext."))
            {
                // TryGetValue leaves context null when no enclosing view of that type is known,
                // which ends the check below.
                ancestors.TryGetValue(ClrName(element, ancestor.Groups[1].Value) ?? "", out context);
                path = path.Substring("DataContext.".Length);
            }
            else if (Regex.Match(value, @"ElementName=(\w+)") is Match named && named.Success && path != null && path.StartsWith("DataContext."))
            {
                // The context recorded for that x:Name in the same file.
                _named.TryGetValue(file + "#" + named.Groups[1].Value, out context);
                path = path.Substring("DataContext.".Length);
            }
            else if (parts.Any(p => Regex.IsMatch(p, @"^(ElementName|RelativeSource|Source)\s*=")))
                return null;
            // Bindings to other elements or sources without a DataContext. path have returned
            // above; an unknown context goes unchecked too.
            if (context == null)
                return null;
            // {Binding} and {Binding .} bind the context itself.
            if (string.IsNullOrEmpty(path) || path == ".")
                return context;
            var type = context;
            foreach (var segment in path.Split('.'))
            {
                // Attached properties in parentheses and indexer segments end the check without an
                // error.
                if (type == null || segment.StartsWith("(") || segment.StartsWith("["))
                    return null;
                // Items[0] is looked up as Items.
                var name = segment.Split('[')[0].Trim();
                // Bound on the object at run time: behind an interface, a member of the classes that implement it.
                var property = Property(type, name) ?? (type.IsInterface
                    ? _types.Values.Where(t => !t.IsInterface && Implements(t, type)).Select(t => Property(t, name)).FirstOrDefault(p => p != null)
                    : null);
                if (property == null)
                {
                    // For example: P/src/V.xaml: {Binding A.B}: X has no public property A.
                    _errors.Add($"{file}: {{Binding {path}}}: {type.FullName} has no public property {segment}");
                    return null;
                }
                _bound.Add(type.FullName + "." + property.Name);
                _lastPropertyType = property.PropertyType;
                // The next segment is looked up on the property's type; when that cannot be
                // resolved, type is null and the next segment returns null.
                type = Find(property.PropertyType);
                // A property typed as a base class holds, at run time, the type of the field its getter returns.
                var field = property.GetMethod?.HasBody == true ? property.GetMethod.Body.Instructions.Select(i => i.Operand).OfType<FieldReference>().LastOrDefault() : null;
                // The last field named in the getter stands for the value: a property typed
                // BaseViewModel that returns a field of a derived type continues with that derived
                // type.
                if (field != null && Find(field.FieldType) is TypeDefinition held && DerivesFrom(held, type))
                    type = held;
            }
            return type;
        }

        /// <summary>
        /// Searches the type and then each base type for a property of that name with a public
        /// getter or setter, and at each level the interfaces the type lists, recursively.
        /// </summary>
        private static PropertyDefinition Property(TypeDefinition type, string name)
        {
            for (var t = type; t != null; t = Resolve(t.BaseType))
            {
                var property = t.Properties.FirstOrDefault(p => p.Name == name && ((p.GetMethod?.IsPublic ?? false) || (p.SetMethod?.IsPublic ?? false)));
                property = property ?? t.Interfaces.Select(i => Resolve(i.InterfaceType)).Where(i => i != null).Select(i => Property(i, name)).FirstOrDefault(p => p != null);
                if (property != null)
                    return property;
            }
            return null;
        }

        /// <summary>The T of a library's list of T that the collection is or derives from.</summary>
        private TypeDefinition ElementType(TypeReference collection)
        {
            // Walks from the collection through its base types to the first one-argument generic
            // whose open type is not defined in the three assemblies: a class ItemList :
            // ObservableCollection<Row> from these assemblies is passed over, and its base gives
            // Row.
            for (var t = collection; t != null; t = Resolve(t)?.BaseType)
                if (!_types.ContainsKey(t.GetElementType().FullName) && t is GenericInstanceType generic && generic.GenericArguments.Count == 1)
                    return Find(generic.GenericArguments[0]);
            return null;
        }

        /// <summary>
        /// Only clr-namespace xmlns values give a name: clr-namespace:A.Views;assembly=B with
        /// MasterView gives A.Views.MasterView, the regex stopping at ';'. Other namespaces give
        /// null.
        /// </summary>
        private static string ClrName(XElement scope, XName name)
        {
            var match = Regex.Match(name.NamespaceName, @"^clr-namespace:([\w.]+)");
            return match.Success ? match.Groups[1].Value + "." + name.LocalName : null;
        }

        /// <summary>
        /// Resolves a prefixed name such as local:Foo through the prefixes in scope at the element;
        /// a name without exactly one ':' gives null.
        /// </summary>
        private static string ClrName(XElement scope, string prefixed)
        {
            var parts = prefixed.Split(':');
            return parts.Length == 2 ? ClrName(scope, scope.GetNamespaceOfPrefix(parts[0]) + parts[1]) : null;
        }

        private TypeDefinition Find(TypeReference type)
        {
            // Generic parameters have no definition; otherwise the open type's name is looked up
            // in _types, and failing that Cecil resolves it, as for List<T> from the base library.
            return type == null || type.IsGenericParameter ? null : Find(type.GetElementType().FullName) ?? Resolve(type);
        }

        private TypeDefinition Find(string name)
        {
            // Cecil writes nested types as Outer/Inner; the keys use Outer+Inner.
            return name != null && _types.TryGetValue(name.Replace('/', '+'), out var type) ? type : null;
        }

        /// <summary>
        /// A type whose assembly the resolver cannot find gives null instead of throwing, which
        /// ends the base-type walks that call this.
        /// </summary>
        private static TypeDefinition Resolve(TypeReference type)
        {
            try
            {
                return type?.Resolve();
            }
            catch (AssemblyResolutionException)
            {
                return null;
            }
        }

        /// <summary>
        /// True when the type or a base type lists the contract, directly or through an interface
        /// it inherits, compared by full name.
        /// </summary>
        private static bool Implements(TypeDefinition type, TypeDefinition contract)
        {
            for (var t = type; t != null; t = Resolve(t.BaseType))
                if (t.Interfaces.Any(i => i.InterfaceType.FullName == contract.FullName || (Resolve(i.InterfaceType) is TypeDefinition d && d != t && Implements(d, contract))))
                    return true;
            return false;
        }

        private static bool DerivesFrom(TypeDefinition type, TypeDefinition baseType)
        {
            // Starts at the base type, so a type does not derive from itself; a null baseType
            // gives false.
            for (var t = Resolve(type.BaseType); t != null && baseType != null; t = Resolve(t.BaseType))
                if (t.FullName == baseType.FullName)
                    return true;
            return false;
        }

        /// <summary>
        /// True when Catel.MVVM.ViewModelBase is the type itself or any of its bases.
        /// </summary>
        private static bool IsViewModel(TypeDefinition type)
        {
            for (var t = type; t != null; t = Resolve(t.BaseType))
                if (t.FullName == "Catel.MVVM.ViewModelBase")
                    return true;
            return false;
        }
    }
}
