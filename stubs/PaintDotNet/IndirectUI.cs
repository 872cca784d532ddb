// Stand-in for the host editor's plugin API: only the members that the effects and the example call.
using System.Collections.Generic;
using System.Linq;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.IndirectUI
{
    public enum ControlInfoPropertyNames
    {
        DisplayName,
        Description,
        StaticImageUnderlay,
        SliderSmallChangeX,
        SliderLargeChangeX,
        UpDownIncrementX,
        SliderSmallChangeY,
        SliderLargeChangeY,
        UpDownIncrementY,
        DecimalPlaces,
        WindowTitle,
        WindowHelpContentType,
        WindowHelpContent
    }

    public enum PropertyControlType
    {
        AngleChooser
    }

    public enum WindowHelpContentType
    {
        PlainText
    }

    /// <summary>
    /// The dialog's controls, one per property, with every value the effect set on them.
    /// </summary>
    public sealed class ControlInfo
    {
        readonly List<PropertyControlInfo> controls;

        internal ControlInfo(PropertyCollection props)
        {
            controls = props.Select(p => new PropertyControlInfo(p)).ToList();
        }

        public IEnumerable<PropertyControlInfo> Controls { get { return controls; } }

        public PropertyControlInfo FindControlForPropertyName(object propertyName)
        {
            return controls.Single(c => c.Property.Name == propertyName.ToString());
        }

        public void SetPropertyControlValue(object propertyName, ControlInfoPropertyNames controlPropertyName, object value)
        {
            FindControlForPropertyName(propertyName).ControlValues[controlPropertyName] = value;
        }

        public void SetPropertyControlType(object propertyName, PropertyControlType controlType)
        {
            FindControlForPropertyName(propertyName).ControlType = controlType;
        }
    }

    public sealed class PropertyControlInfo
    {
        internal PropertyControlInfo(Property property)
        {
            Property = property;
            ControlValues = new Dictionary<ControlInfoPropertyNames, object> { { ControlInfoPropertyNames.DisplayName, property.Name } };
            ValueDisplayNames = new Dictionary<object, string>();
        }

        public Property Property { get; }
        /// <summary>
        /// Null where the effect leaves the host's own choice of control.
        /// </summary>
        public PropertyControlType? ControlType { get; internal set; }
        public Dictionary<ControlInfoPropertyNames, object> ControlValues { get; }
        public Dictionary<object, string> ValueDisplayNames { get; }

        public void SetValueDisplayName(object value, string displayName)
        {
            ValueDisplayNames[value] = displayName;
        }
    }
}
