/*
 * A feature toggle model on Catel's SavableModelBase. Description, id and version are plain
 * properties, while IsEnable is a registered Catel property. Setting IsEnable raises the static
 * CheckBoxEventnotifier with the feature as the sender, so one subscription hears changes from
 * every instance.
 */
using System;
using Catel.Data;

namespace ZenmeRex.ModelEntities.FeatureToggle.Default
{
    public class Feature : SavableModelBase<Feature>,IFeature
    {
        #region properties

        public string FeatureDescription { get; set; }

        public string FeatureId { get; set; }

        public string FeatureVersion { get; set; }

        public static readonly PropertyData IsEnableProperty = RegisterProperty("IsEnable", typeof(Boolean));
        public static event EventHandler CheckBoxEventnotifier;
        public Boolean IsEnable
        {
            get { return GetValue<Boolean>(IsEnableProperty); }
            set
            {
                SetValue(IsEnableProperty, value);
                // This is raised after SetValue on every assignment, even when the value has not
                // changed.
                CheckBoxEventnotifier?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
