/*
 * Stores named values in a case-insensitive dictionary, so "Name" and "name" are one key. Writes
 * go through AddProperty, which adds or replaces a value and then raises
 * OnPropertyValueChangedEvent. Reads return null or a caller default for missing keys. Subclasses
 * can override the virtual members, and CopyTo and the indexer route through them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Text;
using X.CommLib.Office;

namespace X.CommLib.Miscellaneous
{
    [Serializable]
    public class ValuesCore
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(
            StringComparer.OrdinalIgnoreCase);

        public IDictionary<string, Object> Values
        {
            // Returns a copy, so changes to it do not reach the stored values; the copy uses the
            // default comparer and compares keys case-sensitively.
            get { return new Dictionary<string, object>(_values); }
        }

        public object this[string key]
        {
            get { return GetProperty(key); }
            set { AddProperty(key, value); }
        }

        public virtual void AddProperty(string key, object value)
        {
            if (!_values.ContainsKey(key))
            {
                _values.Add(key, value);
            }
            else
            {
                _values[key] = value;
            }

            // The event fires on every write, even when the value is unchanged; CleanValues and
            // RemoveProperty raise none.
            if (OnPropertyValueChangedEvent != null) OnPropertyValueChangedEvent(this, new PropertyValueChangedEventArgs(key));
        }

        public void CleanValues()
        {
            _values.Clear();
        }

        public virtual void CopyTo(ValuesCore valuesCore)
        {
            foreach (var pair in _values)
            {
                // Each value goes through the target's AddProperty, so the target's overrides run
                // and its event fires once per key; existing target keys are overwritten and
                // others are kept.
                valuesCore.AddProperty(pair.Key, pair.Value);
            }
        }

        public virtual object GetProperty(string key)
        {
            object o;
            _values.TryGetValue(key, out o);
            // A missing key yields null, the same as a stored null.
            return o;
        }

        public T GetProperty<T>(string key, T defaultValue = default(T))
        {
            object result;
            if (_values.TryGetValue(key, out result))
            {
                // A found value, even null, is handed to Convert with the default; a missing key
                // returns the default untouched.
                return result.Convert(defaultValue);
            }

            return defaultValue;
        }

        public string[] GetPropertyNames()
        {
            Dictionary<string, object>.KeyCollection keys = _values.Keys;
            string[] names = new string[keys.Count];
            keys.CopyTo(names, 0);

            return names;
        }

        public virtual string GetPropertyValue(string key)
        {
            // A missing key gives an empty string.
            return GetProperty(key, string.Empty);
        }

        public bool HasProperty(string key)
        {
            return _values.ContainsKey(key);
        }

        public bool HasValues()
        {
            return _values.Count > 0;
        }

        public virtual bool RemoveProperty(string key)
        {
            return _values.Remove(key);
        }

        public virtual void SetProperty(string key, object value)
        {
            // Unlike AddProperty, this accepts only an existing key; otherwise it throws
            // KeyNotFoundException with a formatted resource message.
            if (!HasProperty(key))
            {
                throw new KeyNotFoundException(string.Format(Properties.Resources.ValuesCore_SetProperty_PropertyNotExist, key));
            }

            AddProperty(key, value);
        }

        public string ToString(string[] hiddenValueKeys)
        {
            var sb = new StringBuilder();
            var detail = new ObjectDetailOutput(this);
            sb.AppendLine(detail.ToString(hiddenValueKeys));
            sb.AppendLine("Values:");

            foreach (var value in Values)
            {
                // Keys listed in hiddenValueKeys are skipped, and the rest print as "[key] ->
                // value".
                if (Array.FindIndex(hiddenValueKeys, property => property.Same(value.Key)) != -1) continue;
                sb.AppendLine(string.Format("[{0}] -> {1}", value.Key, value.Value));
            }

            return sb.ToString();
        }

        public override string ToString()
        {
            // An empty array hides nothing.
            var s = ToString(new string[0]);
            Contract.Ensures(s != null);
            return s;
        }

        public event EventHandler<PropertyValueChangedEventArgs> OnPropertyValueChangedEvent;
    }
}
