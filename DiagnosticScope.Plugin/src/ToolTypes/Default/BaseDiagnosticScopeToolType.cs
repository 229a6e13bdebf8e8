using System;
using Catel.IoC;
using ZenmeRex.Logger;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace DiagnosticScope.Plugin.ToolTypes.Default
{
    /// <summary>
    /// This supports common operations for NON-rover 57 and 58 devices that is used/inherited by several toolTypes
    /// </summary>
    public abstract class BaseDiagnosticScopeToolType : BaseToolType
    {
        /// <summary>
        /// Shared by every derived tool type for file operations; assigned once in either
        /// constructor and never replaced.
        /// </summary>
        protected readonly IFileUtilInstance _fileUtilInstance;
        protected readonly IFeatureToggleService _featureToggleService;

        /// <summary>
        /// Contructor that resolves the feature toggle service from the service locator.
        /// </summary>
        protected BaseDiagnosticScopeToolType()
        {
            _fileUtilInstance = FileUtilInstance.Instance;
            // The parameterless path pulls the toggle service from the global Catel locator, so it
            // must be registered before any derived type is constructed.
            _featureToggleService = ServiceLocator.Default.ResolveType<IFeatureToggleService>();
        }

        /// <summary>
        /// Contructor for the Diagnostic Scope Tool Type
        /// </summary>
        /// <param name="featureToggle"></param>
        protected BaseDiagnosticScopeToolType(IFeatureToggleService featureToggle)
        {
            _fileUtilInstance = FileUtilInstance.Instance;
            // Lets callers inject the toggle service instead of using the locator; the value is
            // stored as given, with no null check here.
            _featureToggleService = featureToggle;
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports deletion.
        /// </summary>
        /// <value><c>true</c> if this instance supports deletion; otherwise, <c>false</c>.</value>
        public override bool SupportsDelete { get { return true; } }
    }
}
