namespace GameUtilities
{
    /// <summary>
    /// セーブデータバージョン変換クラスインターフェース
    /// </summary>
    public interface ISaveDataVersionConverter
    {
        /// <summary>
        /// バージョン変換
        /// </summary>
        /// <param name="oldData">旧バージョンのデータ</param>
        /// <param name="oldVersion">変換前のバージョン</param>
        /// <param name="newVersion">変換後のバージョン</param>
        void ConvertVersion(object oldData, int oldVersion, int newVersion);
    }
}
