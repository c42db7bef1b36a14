/*
 * Holds one property grid row: an id, a name, the value shown in the editor and the value last
 * read from or written to the device, plus child rows. Items talk to each other through a
 * process-wide list of weak references: every change of DisplayValue is broadcast to all live
 * items, and each one whose Condition names the sender's Id sets its own visibility from the
 * sender's new value. Derived item types set DataType in their constructors and override Clone
 * through a copy constructor, GetKnownTypes lets the data contract serializer rebuild them, and
 * OnDeserialized re-registers rebuilt items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using ConetCommon.Logs;
using SolveRex;

namespace CommonUI.UserControls.PropertyGrid
{
    /// <summary>
    /// プロパティグリッドのアイテム基底クラス
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType("GetKnownTypes")]
    public class PropertyGridItemBase : ViewModelBase, ICloneable
    {
        /// <summary>
        /// 表示値
        /// </summary>
        private object displayValue = null;

        /// <summary>
        /// 有効/無効フラグ
        /// </summary>
        private bool isEnabled = true;

        /// <summary>
        /// 表示/非表示フラグ
        /// </summary>
        private bool isVisible = true;

        /// <summary>
        /// データの型です
        /// </summary>
        public enum DataTypes
        {
            Menu,
            Button,
            String,
            Bool,
            Numeric,
            Enum,
            Record,
            Array,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PropertyGridItemBase()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="name">プロパティ名</param>
        /// <param name="value">値</param>
        public PropertyGridItemBase(string id, string name, object value)
        {
            // Id is set before DisplayValue because the DisplayValue setter broadcasts, and
            // listeners that have a condition compare against the sender's Id.
            Id = id;
            Name = name;
            SettingValue = value;
            // This first broadcast happens before this item registers itself, so the item never
            // checks its own initial value; Condition is still null here in any case.
            DisplayValue = value;

            // Every instance listens to every other item's change. It is held weakly, so an item
            // that is discarded is collected and no longer told.
            ListenConditionCheck();
        }

        /// <summary>
        /// ディープ コピー用の拡張コンストラクタです。
        /// </summary>
        /// <param name="source"></param>
        protected PropertyGridItemBase(PropertyGridItemBase source)
        {
            Id = source.Id;
            Name = source.Name;
            SettingValue = source.SettingValue;
            DisplayValue = source.DisplayValue;
            // Condition is copied after DisplayValue, so the copy does not react to its own copied
            // value; the copy shares the same condition object, and Children and Identity are not
            // copied.
            Condition = source.Condition;

            ListenConditionCheck();
        }

        #region Event

        /// <summary>
        /// コンディションチェック処理を受ける項目（弱参照）
        /// </summary>
        private static readonly List<WeakReference<PropertyGridItemBase>> ConditionCheckItems = new List<WeakReference<PropertyGridItemBase>>();

        #endregion Event

        /// <summary>
        /// ID
        /// </summary>
        [DataMember(Order = 0)]
        public string Id { get; private set; }

        /// <summary>
        /// データの型
        /// </summary>
        [DataMember]
        public DataTypes DataType { get; protected set; }

        /// <summary>
        /// プロパティ名
        /// </summary>
        [DataMember]
        public string Name { get; protected set; }

        /// <summary>
        /// 表示値
        /// </summary>
        [DataMember(Order = 1)]
        public object DisplayValue
        {
            get
            {
                return displayValue;
            }
            set
            {
                if (displayValue != value)
                {
                    displayValue = value;
                    OnPropertyChanged(() => DisplayValue);
                    // The change goes to every registered item, including this one; only items
                    // whose Condition.Id matches this Id react.
                    OnConditionCheck();
                }
            }
        }

        /// <summary>
        /// 設定値（機器に書き込んだ、または機器から読んだ値。表示値と違えば変更有り）
        /// </summary>
        public object SettingValue { get; set; }

        /// <summary>
        /// 条件
        /// </summary>
        [DataMember]
        public PropertyGridCondition Condition { get; set; }

        /// <summary>
        /// IO-Link機器の一意の識別子です。
        /// </summary>
        [DataMember]
        public IOLinkIdentity Identity { get; set; }

        /// <summary>
        /// 値の変更有無
        /// </summary>
        public bool IsValueChanged
        {
            get
            {
                // The two values are compared as strings, so an int 5 against "5" counts as
                // unchanged, while null against "" counts as changed.
                return DisplayValue?.ToString() != SettingValue?.ToString();
            }
        }

        /// <summary>
        /// 有効/無効
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                // Unlike DisplayValue, this has no equality check, so each assignment raises
                // PropertyChanged; it is not broadcast to other items.
                isEnabled = value;
                OnPropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// 表示/非表示
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                OnPropertyChanged(() => IsVisible);
            }
        }

        /// <summary>
        /// 子アイテム
        /// </summary>
        [DataMember]
        public ObservableCollection<PropertyGridItemBase> Children { get; set; }

        /// <summary>
        /// Clone処理
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // Returns a plain base item; derived types override this so that the copy keeps their
            // type and extra members.
            return new PropertyGridItemBase(this);
        }

        /// <summary>
        /// 継承したクラスのリストを返却する。
        /// <para>継承先クラスをシリアライズ対象とするため。</para>
        /// </summary>
        /// <returns></returns>
        private static Type[] GetKnownTypes()
        {
            // The KnownType attribute names this method so the data contract serializer can read
            // these derived types wherever a PropertyGridItemBase is declared, as in Children; a
            // derived type missing here cannot be read back through such a member.
            return new Type[] {
                typeof(PropertyGridItemEnum<long>),
                typeof(PropertyGridItemEnum<ulong>),
                typeof(PropertyGridItemEnum<int>),
                typeof(PropertyGridItemEnum<uint>),
                typeof(PropertyGridItemEnum<short>),
                typeof(PropertyGridItemEnum<ushort>),
                typeof(PropertyGridItemEnum<byte>),
                typeof(PropertyGridItemEnum<sbyte>),
                typeof(PropertyGridItemEnum<float>),

                typeof(PropertyGridItemNumeric<long>),
                typeof(PropertyGridItemNumeric<ulong>),
                typeof(PropertyGridItemNumeric<int>),
                typeof(PropertyGridItemNumeric<uint>),
                typeof(PropertyGridItemNumeric<short>),
                typeof(PropertyGridItemNumeric<ushort>),
                typeof(PropertyGridItemNumeric<byte>),
                typeof(PropertyGridItemNumeric<sbyte>),
                typeof(PropertyGridItemNumeric<float>),

                typeof(PropertyGridItemBool),
                typeof(PropertyGridItemButton),
                typeof(PropertyGridItemMenu),
                typeof(PropertyGridItemString),
            };
        }

        /// <summary>
        /// コンディションチェック
        /// </summary>
        private void OnConditionCheck()
        {
            // For all listeners still alive, taken in one pass that drops the collected ones.
            var listeners = new List<PropertyGridItemBase>();
            // The list is static and shared by all items, so every access takes this lock.
            lock (ConditionCheckItems)
            {
                ConditionCheckItems.RemoveAll(reference =>
                {
                    if (!reference.TryGetTarget(out var item))
                    {
                        // Returning true removes a reference whose item has been collected, so
                        // dead entries do not pile up in the list.
                        return true;
                    }

                    listeners.Add(item);
                    return false;
                });
            }

            // Listeners are called from a snapshot after the lock is released, so a listener's
            // reaction cannot change the list while RemoveAll is walking it.
            foreach (var listener in listeners)
            {
                listener.ConditionCheck(this, null);
            }
        }

        /// <summary>
        /// コンディションチェックを受けるよう登録する
        /// </summary>
        private void ListenConditionCheck()
        {
            lock (ConditionCheckItems)
            {
                ConditionCheckItems.Add(new WeakReference<PropertyGridItemBase>(this));
            }
        }

        /// <summary>
        /// コンディションチェック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConditionCheck(object sender, EventArgs e)
        {
            // Items without a condition never change visibility here.
            if (Condition == null)
            {
                return;
            }

            if (sender is PropertyGridItemBase)
            {
                var item = (PropertyGridItemBase)sender;
                // Every sender that reaches a listener with a condition must have a non-null Id,
                // because Equals is called on it.
                if (!item.Id.Equals(Condition.Id))
                {
                    return;
                }

                switch (Condition.Action)
                {
                    case PropertyGridCondition.ChangeActions.Visiblity:
                    case PropertyGridCondition.ChangeActions.EnableOrVisible:
                        {
                            // Values match by string form: DecisionValue true with DisplayValue
                            // "True" makes the item visible, as do 1 and "1", and two nulls also
                            // match. Any other value hides the item, which shows again when the
                            // watched value returns.
                            IsVisible = (Condition.DecisionValue?.ToString() == item.DisplayValue?.ToString());
                            return;
                        }
                    case PropertyGridCondition.ChangeActions.Enable:
                        {
                            //// 現時点では、未使用だが、入れておく。
                            break;
                        }
                }

                // 処理が未定義。
                ConetLog.Assert(false, LogTypes.ERROR, "処理が未定義です。");
            }
        }

        /// <summary>
        /// デシリアライズ後の処理
        /// </summary>
        /// <param name="sc"></param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext sc)
        {
            // The data contract serializer runs no constructors or field initializers, so without
            // these lines both flags would read false and the rebuilt item would be missing from
            // the listener list.
            IsVisible = true;
            IsEnabled = true;

            ListenConditionCheck();
        }
    }
}
