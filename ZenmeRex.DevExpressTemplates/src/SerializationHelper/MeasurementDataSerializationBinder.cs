using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Serialization;

namespace ZenmeRex.DevExpressTemplates.SerializationHelper
{
    /// <summary>
    /// Security-focused serialization binder that prevents arbitrary type deserialization attacks.
    /// This binder uses an explicit allowlist to protect against TypeNameHandling exploitation
    /// while maintaining compatibility.
    /// Prevents RCE vulnerabilities by blocking deserialization of System.IO.FileInfo and other dangerous types.
    /// </summary>
    public sealed class MeasurementDataSerializationBinder : ISerializationBinder
    {
        // Explicit allowlist of trusted types for exact matching
        // This serves as the primary validation layer providing compile-time known types
        private static readonly HashSet<string> AllowedTypes = new HashSet<string>(StringComparer.Ordinal)
        {
            // Measurement data types
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.ThermalMeasurementData",
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.ElectromechanicalMeasurementData",
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.NonThermalMeasurementData",
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.ComparisonMeasurementData",
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.AcousticMeasurementData",
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.InsulationMeasurementData",
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.DiagnosticMeasurementData",

            // Note types
            "ZenmeRex.ModelEntities.Measurements.Default.TextNoteData",
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.PhotoNoteData",
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.IRPhotoNoteData",

            // Annotation and data types
            "ZenmeRex.ModelEntities.Measurements.Default.MarkerDetails",
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.AnnotationCategory",
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.AnnotationData",
            "ZenmeRex.ModelEntities.Measurements.DevExpressReports.PrpdPlotData",

            // Asset and container types
            "ZenmeRex.ModelEntities.Assets.AssetPathContainer",
            "ZenmeRex.ModelEntities.Assets.SelectedMeasurement",
            "ZenmeRex.ModelEntities.Assets.Defualt.SelectedMeasurement",

            // Unit system types
            "ZenmeRex.ModelEntities.DevExpressReports.LeakQ.Unit",
            "ZenmeRex.ModelEntities.DevExpressReports.LeakQ.UnitValue",
            "ZenmeRex.ModelEntities.DevExpressReports.LeakQ.UnitSystem",
            "ZenmeRex.ModelEntities.DevExpressReports.LeakQ.UnitSystemType",
            "ZenmeRex.ModelEntities.DevExpressReports.LeakQ.GasType",
            "ZenmeRex.ModelEntities.DevExpressReports.LeakQ.PDQModeOperatingFrequency",

            // Enum types used in measurement data
            "ZenmeRex.Utils.OperatingConditions",
            "ZenmeRex.ModelEntities.ObjectStatus",
            "ZenmeRex.ModelEntities.LocalDataStatus",
            "ZenmeRex.Utils.LengthUnit",
            "ZenmeRex.Utils.AssetCalibrationStatus",
            "ZenmeRex.Utils.ActionRequired",
            "ZenmeRex.Utils.ActionPriority",
            "ZenmeRex.Utils.MechanicalComponent",
            "ZenmeRex.Utils.Severity",

            // Standard .NET types commonly used in serialized data
            "System.DateTime",
            "System.Byte[]"
        };


        /// <summary>
        /// Binds a type name to a type with strict security validation.
        /// </summary>
        /// <param name="assemblyName">The assembly name (may be null)</param>
        /// <param name="typeName">The type name to bind (case-sensitive)</param>
        /// <returns>The resolved type</returns>
        /// <exception cref="InvalidOperationException">Thrown when type fails security validation</exception>
        public Type BindToType(string assemblyName, string typeName)
        {
            // Security validation: Check for null or empty type names
            if (string.IsNullOrWhiteSpace(typeName))
            {
                // Blank or whitespace names are rejected before any lookup, so the allowlist is
                // never consulted with an empty key.
                throw new InvalidOperationException(
                    "[SECURITY] Type name cannot be null or empty during deserialization.");
            }

            // Security validation: Check for generic type signatures that could be used to bypass validation
            if (typeName.Contains("[["))
            {
                // Rejects assembly-qualified generic argument lists such as "List`1[[X, Asm]]".
                // The allowlist check below only sees the name before the first bracket, so
                // without this an approved-looking prefix could carry arbitrary type arguments.
                throw new InvalidOperationException(
                    $"[SECURITY] Deserialization rejected. Generic type signatures are not supported: '{typeName}'.");
            }

            // Check for backtick generic syntax combined with brackets
            if (typeName.Contains("`") && typeName.Contains("["))
            {
                // Covers the short form "List`1[X]". Array names like "System.Byte[]" have a
                // bracket but no backtick, so they still get through to the allowlist.
                throw new InvalidOperationException(
                    $"[SECURITY] Deserialization rejected. Generic type patterns with brackets are not supported: '{typeName}'.");
            }

            // Extract base type name (without generic arguments) for allowlist check
            string baseTypeName = ExtractBaseTypeName(typeName);

            // Security validation: Check against explicit allowlist (primary security control)
            if (!IsTypeInAllowlist(baseTypeName))
            {
                // The match is ordinal and exact, so a type that is renamed or moved to another
                // namespace stops loading stored data until its new full name is added to
                // AllowedTypes.
                throw new InvalidOperationException(
                    $"[SECURITY] Deserialization rejected. Type '{typeName}' is not in the allowlist. " +
                    "Only explicitly approved measurement types can be deserialized.");
            }

            // Resolve the type
            Type resolvedType = ResolveType(typeName, assemblyName);

            // Allowlisted names can still fail here when their defining assembly is not loaded or
            // cannot be found by name.
            if (resolvedType == null)
            {
                throw new InvalidOperationException(
                    $"[SECURITY] Type '{typeName}' is in the allowlist but could not be resolved. " +
                    $"Assembly: {assemblyName ?? "None"}");
            }

            return resolvedType;
        }

        /// <summary>
        /// Converts a Type to a name for serialization.
        /// </summary>
        /// <param name="serializedType">The type to serialize</param>
        /// <param name="assemblyName">Output: assembly name</param>
        /// <param name="typeName">Output: type name</param>
        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            // Writes the full assembly display name, including version and public key token.
            // BindToType resolves through assembly lookups first and then by bare name, so data
            // written by another build of the assembly can still bind.
            assemblyName = serializedType.Assembly.FullName;
            typeName = serializedType.FullName;
        }

        /// <summary>
        /// Extracts the base type name without assembly qualifier and bracketed suffix.
        /// Example: "List`1[System.String]" → "List`1"
        /// </summary>
        private string ExtractBaseTypeName(string typeName)
        {
            // Remove assembly qualifier if present
            int commaIndex = typeName.IndexOf(',');
            // Assembly-qualified input keeps only the part before the first comma. For example,
            // "A.B, Asm" becomes "A.B". A leading comma (index 0) leaves the string unchanged.
            string normalized = commaIndex > 0 ? typeName.Substring(0, commaIndex).Trim() : typeName;

            // Extract base name before '['
            int bracketIndex = normalized.IndexOf('[');
            // The name is cut at the first bracket, so "System.Byte[]" is checked as
            // "System.Byte". That name is not in AllowedTypes, so the "System.Byte[]" entry only
            // matches when a name reaches here with its brackets kept. A leading "[" (index 0) is
            // left in place.
            if (bracketIndex > 0)
            {
                normalized = normalized.Substring(0, bracketIndex);
            }

            return normalized;
        }

        /// <summary>
        /// Checks if type is in the explicit allowlist (case-sensitive exact match).
        /// </summary>
        private bool IsTypeInAllowlist(string typeName)
        {
            // The HashSet uses StringComparer.Ordinal, so casing must match exactly.
            return AllowedTypes.Contains(typeName);
        }

        /// <summary>
        /// Attempts to resolve a type from all loaded assemblies.
        /// </summary>
        private Type ResolveType(string typeName, string assemblyName)
        {
            // First, try exact type name + assembly name
            if (!string.IsNullOrEmpty(assemblyName))
            {
                // The original typeName is used here, not the trimmed base name, so any bracket
                // suffix that passed the earlier checks is resolved as written.
                Type candidateType = Type.GetType($"{typeName}, {assemblyName}", throwOnError: false);
                if (candidateType != null)
                {
                    return candidateType;
                }
            }

            // Try direct type lookup (common for System.* and already-loaded types)
            Type directType = Type.GetType(typeName, throwOnError: false);
            if (directType != null)
            {
                return directType;
            }

            // Last resort: search all loaded assemblies
            foreach (Assembly loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type typeInAssembly = loadedAssembly.GetType(typeName, throwOnError: false);
                if (typeInAssembly != null)
                {
                    return typeInAssembly;
                }
            }

            return null;
        }
    }
}
