namespace CommonUI.UserControls.PropertyGrid
{
    /// <summary>
    /// IO-Link機器の一意の識別子です。
    /// <para>Name : パラメータ名です。</para>
    /// <para>Index : インデックスです。</para>
    /// <para>SubIndex : サブインデックスです。</para>
    /// <para>SubIndexAccessSupported ： サブインデックスアクセスをサポートしているか。</para>
    /// </summary>
    [System.Serializable]
    public class IOLinkIdentity
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">パラメータ名</param>
        /// <param name="index">インデックス</param>
        /// <param name="subindex">サブインデックス</param>
        /// <param name="subindexAccessSupported">サブインデックスアクセスをサポートしているか</param>
        public IOLinkIdentity(string name, ushort index = 0, byte subindex = 0, bool subindexAccessSupported = false)
        {
            // Index and subindex default to zero, so a name-only identity still carries index 0
            // and subindex 0.
            Name = name;
            Index = index;
            Subindex = subindex;
            // Read-only after construction; a different index or subindex needs a new instance.
            SubindexAccessSupported = subindexAccessSupported;
        }

        /// <summary>
        /// パラメータ名
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// インデックス
        /// </summary>
        public ushort Index { get; }

        /// <summary>
        /// サブインデックス
        /// </summary>
        public byte Subindex { get; }

        /// <summary>
        /// サブインデックスアクセスをサポートしているか
        /// </summary>
        public bool SubindexAccessSupported { get; } = false;
    }
}
