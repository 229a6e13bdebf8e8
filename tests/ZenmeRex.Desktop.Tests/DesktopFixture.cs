using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Catel.Services;
using Catel.IoC;
using Catel.MVVM;
using CloudApiServer;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Xunit;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.CommonServices.EnumMapping.Default;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.UserControls.Helpers;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.Tests
{
    /// <summary>
    /// The desktop's start without WPF: the cloud stand-in on the App.config address, a fresh local
    /// database, and the registrations of App.RegisterTypes replayed call by call from the program
    /// (App derives from WPF's Application, which Mono cannot load).
    /// </summary>
    public sealed class DesktopFixture : IDisposable
    {
        private static Assembly _presentationCore;

        public DesktopFixture()
        {
            ResolvePresentationCore();
            Server = ApiServer.Start(new Uri(ConfigurationManager.AppSettings["ZenmeRexBaseUrl"]).Port);
            var folder = Path.Combine(Path.GetTempPath(), "zenmerex-desktop-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            FileUtils.DataBasePath = Path.Combine(folder, "ZenmeRex.sqlite");
            Program = ModuleDefinition.ReadModule(typeof(Services.IImportService).Assembly.Location);
            ServiceLocator.Default.RegisterInstance<IEnumMappingService>(new EnumMappingService());
            // App.OnStartup resolves the command manager first, loading Catel.MVVM, whose start registers
            // its default services (Mono does not run module initializers by itself).
            System.Runtime.CompilerServices.RuntimeHelpers.RunModuleConstructor(typeof(ICommandManager).Module.ModuleHandle);
            ReplayRegisterTypes();
            AnswerDialogs();
            Unregistered = ResolvedServices().Where(t => !ServiceLocator.Default.IsTypeRegistered(t)).Select(t => t.FullName).ToList();
        }

        /// <summary>The services the program resolves (ResolveType&lt;T&gt; calls) that the start left unregistered.</summary>
        public List<string> Unregistered { get; }

        public ApiServer Server { get; private set; }

        public ModuleDefinition Program { get; }

        /// <summary>Registers a new user with the cloud and signs in, as the sign-in screen does.</summary>
        public IUser SignIn()
        {
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            membership.RegisterAsync(email, "Secret1!", "Ada", "Lovelace", null, false).Wait();
            Assert.Equal(SignInResult.Success, membership.LoginAsync(email, "Secret1!").Result);
            return ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>().CurrentUser;
        }

        public IDataAccessLayer Database => ServiceLocator.Default.ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IDataAccessLayer>();

        public Type ToType(TypeReference type)
        {
            if (type is GenericInstanceType generic)
                return ToType(generic.ElementType).MakeGenericType(generic.GenericArguments.Select(ToType).ToArray());
            var assembly = type.Scope is AssemblyNameReference name ? name.FullName : Program.Assembly.FullName;
            return Type.GetType(type.FullName.Replace('/', '+') + ", " + assembly, true);
        }

        private IEnumerable<Type> ResolvedServices()
        {
            return Program.Types.SelectMany(t => t.NestedTypes.Concat(new[] { t })).SelectMany(t => t.Methods)
                .Where(m => m.HasBody).SelectMany(m => m.Body.Instructions)
                .Select(i => i.Operand).OfType<GenericInstanceMethod>().Where(m => m.Name == "ResolveType")
                .Select(m => ToType(m.GenericArguments[0])).Where(t => t.IsInterface).Distinct();
        }

        private void ReplayRegisterTypes()
        {
            var locator = ServiceLocator.Default;
            var body = Program.GetType("ZenmeRex.Desktop.App").Methods.Single(m => m.Name == "RegisterTypes").Body.Instructions;
            for (var i = 0; i < body.Count; i++)
            {
                if (!(body[i].Operand is GenericInstanceMethod call))
                    continue;
                var types = call.GenericArguments.Select(ToType).ToArray();
                if (call.Name == "RegisterInstance")
                {
                    var created = body.Take(i).Last(x => x.OpCode == OpCodes.Newobj);
                    locator.RegisterInstance(types[0], Activator.CreateInstance(ToType(((MethodReference)created.Operand).DeclaringType)));
                }
                else if (call.Name == "RegisterDefaultFor")
                    typeof(ServiceLocatorUtils).GetMethod("RegisterDefaultFor").MakeGenericMethod(types).Invoke(null, new object[] { locator, RegistrationType.Singleton });
                else if (call.Name == "RegisterType")
                    locator.RegisterType(types[0], types[1], null, body[i - 2].OpCode == OpCodes.Ldc_I4_1 ? RegistrationType.Transient : RegistrationType.Singleton);
            }
        }

        /// <summary>
        /// The message service names WPF's Cursor (SetCursor), which Mono cannot load; an empty type of
        /// that name lets the test's message service implement the interface. Nothing makes a Cursor.
        /// </summary>
        private static void ResolvePresentationCore() => AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
        {
            if (!e.Name.StartsWith("PresentationCore,"))
                return null;
            if (_presentationCore == null)
            {
                var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(e.Name), System.Reflection.Emit.AssemblyBuilderAccess.Run);
                assembly.DefineDynamicModule(e.Name).DefineType("System.Windows.Input.Cursor", System.Reflection.TypeAttributes.Public).CreateType();
                _presentationCore = assembly;
            }
            return _presentationCore;
        };

        /// <summary>The program's message boxes and dialogs are windows: the test answers them (loaded after the resolver is set).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AnswerDialogs()
        {
            Ui.Current = new Ui();
            ServiceLocator.Default.RegisterInstance<IApplicationMessageService>(Ui.Current);
            ServiceLocator.Default.RegisterInstance<IUIVisualizerService>(Ui.Current);
        }

        /// <summary>Stops the cloud stand-in for the action (no network), then starts it again on its port.</summary>
        public void Offline(System.Action action)
        {
            Server.Dispose();
            try
            {
                action();
            }
            finally
            {
                Server = ApiServer.Start(Server.Port);
            }
        }

        public void Dispose() => Server.Dispose();
    }

    [CollectionDefinition("desktop")]
    public class DesktopCollection : ICollectionFixture<DesktopFixture>
    {
    }
}
