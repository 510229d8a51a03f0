namespace IMComm.LanguageAction
{
    /// <summary>
    /// 翻译语种
    /// </summary>
    public enum LangeuageEnum
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 falls to the default branch and returns
        /// the source text untranslated.
        /// </summary>
        Kazakh = 1,//哈萨克文翻译
        Korean,//朝鲜语翻译
        Tibetan,//藏文翻译
        Uyghur,//维吾尔语翻译
        Mongolian,//蒙古文翻译
        Yi//彝文
    }
}
