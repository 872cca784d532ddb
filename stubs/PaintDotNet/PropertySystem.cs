// Stand-in for the host editor's plugin API: only the members that the effects and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PaintDotNet.PropertySystem
{
    /// <summary>
    /// A named value. Where it has a range, a value outside it is refused.
    /// </summary>
    public class Property
    {
        object value;

        public Property(object name, object defaultValue)
            : this(name, defaultValue, null, null)
        {
        }

        protected Property(object name, object defaultValue, object minValue, object maxValue)
        {
            Name = name.ToString();
            value = defaultValue;
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public string Name { get; }
        public object MinValue { get; }
        public object MaxValue { get; }

        public object Value
        {
            get { return value; }
            set
            {
                if (!IsInRange(value))
                    throw new ArgumentOutOfRangeException(null, Name + ": " + value + " is not in [" + MinValue + "; " + MaxValue + "]");
                this.value = value;
            }
        }

        protected virtual bool IsInRange(object newValue)
        {
            return true;
        }
    }

    public abstract class Property<T> : Property
    {
        protected Property(object name, T defaultValue, object minValue, object maxValue)
            : base(name, defaultValue, minValue, maxValue)
        {
        }

        public new T Value
        {
            get { return (T)base.Value; }
            set { base.Value = value; }
        }
    }

    public abstract class ScalarProperty<T> : Property<T> where T : IComparable<T>
    {
        protected ScalarProperty(object name, T defaultValue, T minValue, T maxValue)
            : base(name, defaultValue, minValue, maxValue)
        {
        }

        protected override bool IsInRange(object newValue)
        {
            T value = (T)newValue;
            return value.CompareTo((T)MinValue) >= 0 && value.CompareTo((T)MaxValue) <= 0;
        }
    }

    public sealed class Int32Property : ScalarProperty<int>
    {
        public Int32Property(object name, int defaultValue, int minValue, int maxValue)
            : base(name, defaultValue, minValue, maxValue)
        {
        }
    }

    public sealed class DoubleProperty : ScalarProperty<double>
    {
        public DoubleProperty(object name, double defaultValue, double minValue, double maxValue)
            : base(name, defaultValue, minValue, maxValue)
        {
        }
    }

    public sealed class BooleanProperty : Property<bool>
    {
        public BooleanProperty(object name, bool defaultValue)
            : base(name, defaultValue, null, null)
        {
        }
    }

    public sealed class DoubleVectorProperty : Property<Pair<double, double>>
    {
        public DoubleVectorProperty(object name, Pair<double, double> defaultValue, Pair<double, double> minValue, Pair<double, double> maxValue)
            : base(name, defaultValue, minValue, maxValue)
        {
        }

        protected override bool IsInRange(object newValue)
        {
            Pair<double, double> value = (Pair<double, double>)newValue;
            Pair<double, double> min = (Pair<double, double>)MinValue, max = (Pair<double, double>)MaxValue;
            return value.First >= min.First && value.First <= max.First && value.Second >= min.Second && value.Second <= max.Second;
        }
    }

    /// <summary>
    /// One value out of a fixed list of choices.
    /// </summary>
    public sealed class StaticListChoiceProperty : Property
    {
        StaticListChoiceProperty(object name, object[] valueChoices, object defaultValue)
            : base(name, defaultValue)
        {
            ValueChoices = valueChoices;
        }

        public object[] ValueChoices { get; }

        protected override bool IsInRange(object newValue)
        {
            return Array.IndexOf(ValueChoices, newValue) >= 0;
        }

        /// <summary>
        /// The choices are the enum's values, in their declared order; this stand-in leaves the
        /// last argument, which the effects pass as false, unused.
        /// </summary>
        public static StaticListChoiceProperty CreateForEnum<TEnum>(object propertyName, TEnum defaultValue, bool sortValues) where TEnum : struct
        {
            return new StaticListChoiceProperty(propertyName, Enum.GetValues(typeof(TEnum)).Cast<object>().ToArray(), defaultValue);
        }
    }

    public sealed class PropertyCollection : IEnumerable<Property>
    {
        readonly List<Property> properties;

        public PropertyCollection(IEnumerable<Property> properties)
        {
            this.properties = properties.ToList();
        }

        public Property this[object propertyName]
        {
            get
            {
                string name = propertyName.ToString();
                return properties.FirstOrDefault(p => p.Name == name) ?? throw new KeyNotFoundException("There is no property named " + name);
            }
        }

        public IEnumerator<Property> GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
