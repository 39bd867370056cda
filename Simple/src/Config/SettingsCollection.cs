/*
 * Exposes the child elements of one XML element as a string key/value collection, reading and
 * writing their attributes in place so that changes live only in the XElement tree. Each lookup
 * scans the item elements in document order and matches the key attribute ordinally, optionally
 * ignoring case. Nothing is cached, so direct edits to the XML are seen at once. SettingsGroup
 * keeps a list of such collections by element name and attaches a collection's element under its
 * root when that element has no parent yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Simple.Config
{
    /// <summary>
    /// 配置项集合。直接读写所在的XML元素，AppConfig.Flush保存时即写入配置实体文件。
    /// </summary>
    public class SettingsCollection : IEnumerable<KeyValuePair<string, string>>, IDisposable
    {
        /// <summary>
        /// 空的只读配置项集合。
        /// </summary>
        public static readonly SettingsCollection Empty = new SettingsCollection(new XElement("Empty"), "set", "key", "value", false);

        private XElement _container;
        private string _itemName, _keyName, _valueName;
        private bool _canAdd;
        private StringComparison _comparison;

        /// <summary>
        /// 初始化配置项集合。
        /// </summary>
        /// <param name="container">容纳配置项的元素。</param>
        /// <param name="itemName">配置项的元素名。</param>
        /// <param name="keyName">键的属性名。</param>
        /// <param name="valueName">值的属性名。</param>
        /// <param name="canAdd">设置不存在的键时是否添加新配置项。</param>
        /// <param name="ignoreCase">键是否忽略大小写。</param>
        public SettingsCollection(XElement container, string itemName, string keyName, string valueName, bool canAdd, bool ignoreCase = false)
        {
            _container = container;
            _itemName = itemName;
            _keyName = keyName;
            _valueName = valueName;
            _canAdd = canAdd;
            // Picked once here and used by Find for every key comparison.
            _comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            Attributes = new AttributeSet(container);
        }

        /// <summary>
        /// 集合名，即所在元素的名称。
        /// </summary>
        public string Name { get { return _container.Name.LocalName; } }

        internal XElement Container { get { return _container; } }

        /// <summary>
        /// 所在元素的属性。
        /// </summary>
        public AttributeSet Attributes { get; private set; }

        private IEnumerable<XElement> Items { get { return _container.Elements(_itemName); } }

        private XElement Find(string key)
        {
            // A linear scan that returns the first match, so if several items share a key only the
            // first is read or changed. Items lacking the key attribute give null and match only a
            // null key.
            return Items.FirstOrDefault(e => string.Equals(e.Attr(_keyName), key, _comparison));
        }

        /// <summary>
        /// 获取或设置指定键的值，键不存在时返回null。
        /// </summary>
        public string this[string key]
        {
            get
            {
                var e = Find(key);
                // Returns null both for a missing item and for an item without the value
                // attribute.
                return e == null ? null : e.Attr(_valueName);
            }
            set
            {
                var e = Find(key);
                // Setting null on an existing item removes its value attribute, so the getter then
                // returns null.
                if (e != null)
                    e.SetAttributeValue(_valueName, value);
                else if (_canAdd)
                    _container.Add(new XElement(_itemName, new XAttribute(_keyName, key), new XAttribute(_valueName, value ?? string.Empty)));
                else
                    throw new KeyNotFoundException(string.Format("配置集合“{0}”中没有键“{1}”。", Name, key));
            }
        }

        public bool ContainsKey(string key)
        {
            return Find(key) != null;
        }

        /// <summary>
        /// Counts by enumerating the items on every call.
        /// </summary>
        public int Count { get { return Items.Count(); } }

        public string[] GetKeys()
        {
            // Keys come out in document order. An item without the key attribute contributes null.
            return Items.Select(e => e.Attr(_keyName)).ToArray();
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            // The pairs are produced lazily from the live element list as enumeration proceeds.
            return Items.Select(e => new KeyValuePair<string, string>(e.Attr(_keyName), e.Attr(_valueName))).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// 值都保存在XML元素中，没有需要释放的资源。
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// 元素属性的读写，属性不存在时返回null。
        /// </summary>
        public class AttributeSet
        {
            private XElement _element;
            internal AttributeSet(XElement element) { _element = element; }

            public string this[string name]
            {
                // Returns null when the attribute is absent. Assigning null removes the attribute.
                get { return _element.Attr(name); }
                set { _element.SetAttributeValue(name, value); }
            }
        }
    }

    /// <summary>
    /// 配置组，按组名（元素名）索引配置项集合。
    /// </summary>
    public class SettingsGroup : IEnumerable<KeyValuePair<string, SettingsCollection>>
    {
        private XElement _root;
        /// <summary>
        /// Lookup by name is a linear search of this list. Add does not reject duplicates, so the
        /// first collection with a given name wins.
        /// </summary>
        private List<SettingsCollection> _groups = new List<SettingsCollection>();

        public SettingsGroup(XElement root)
        {
            _root = root;
        }

        /// <summary>
        /// 获取指定组名的配置项集合，不存在时返回null。
        /// </summary>
        public SettingsCollection this[string groupName]
        {
            // Compares names with ordinal, case-sensitive equality.
            get { return _groups.FirstOrDefault(g => g.Name == groupName); }
        }

        /// <summary>
        /// 添加配置项集合；其元素尚未在XML树中时加到根元素下，以便Flush时保存。
        /// </summary>
        public void Add(SettingsCollection settings)
        {
            _groups.Add(settings);
            // An element that already has a parent, in this tree or another, is left where it is.
            if (settings.Container.Parent == null)
                _root.Add(settings.Container);
        }

        public void Clear()
        {
            // Only forgets the collections. Their elements stay in the XML under the root.
            _groups.Clear();
        }

        public IEnumerator<KeyValuePair<string, SettingsCollection>> GetEnumerator()
        {
            // Yields the collections in insertion order.
            return _groups.Select(g => new KeyValuePair<string, SettingsCollection>(g.Name, g)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
