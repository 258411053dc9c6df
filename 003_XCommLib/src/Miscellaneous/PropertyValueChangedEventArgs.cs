using System;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// 属性值改变的事件数据
    /// </summary>
    public class PropertyValueChangedEventArgs : EventArgs
    {
        public PropertyValueChangedEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        /// <summary>
        /// 值被改变的属性名称
        /// </summary>
        public string PropertyName { get; }
    }
}
