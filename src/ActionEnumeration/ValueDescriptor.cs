/*
 * Carries a print target between callers: a type, a sheet name, a setting name, a range suffix and
 * an enabled flag. Clone builds a new instance and fills it through CopyFrom, and IsSameAs
 * compares the fields.
 */
using System;
using System.Drawing.Printing;

namespace ActionEnumeration
{
    internal sealed class ValueDescriptor
    {
        //
        //  印刷用の中継クラス
        //

        //操作対象
        public Type ResourceType = default;

        //シートネーム
        public string ResourceName = default;

        //印刷設定名（TOP,right etc）
        public string KeyName = default;

        //(帳票の場合は)Range指定
        public string Suffix = "";

        //出力先
        public bool IsEnabled = true;

        public ValueDescriptor()
        {
            //default constructor
        }

        //参照のみの状態でクローンが作りたい
        public ValueDescriptor Clone()
        {
            // Clone goes through CopyFrom, so any field that CopyFrom copies is also carried into
            // the clone.
            var clone = new ValueDescriptor();
            clone.CopyFrom(this);
            return clone;
        }

        //$$事後コピー
        public void CopyFrom(ValueDescriptor source)
        {
            ResourceType = source.ResourceType;
            ResourceName = source.ResourceName;
            KeyName = source.KeyName;
            Suffix = source.Suffix;
            IsEnabled = source.IsEnabled;
        }

        //$$全一致？
        public bool IsSameAs(ValueDescriptor other)
        {
            // Comparing a descriptor with itself returns true before any field is checked.
            if ((object)other == (object)this) return true;

            if (other == null) return false;

            if (other.ResourceType != ResourceType) return false;

            // String inequality compares text, so equal names held in separate string instances
            // still match.
            if (other.ResourceName != ResourceName) return false;

            if (other.KeyName != KeyName) return false;

            if (other.Suffix != Suffix) return false;

            // IsEnabled is not compared, so two descriptors that differ only in it count as the
            // same.
            return true;
        }
    }
}
