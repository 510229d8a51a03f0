namespace IMComm.LanguageAction
{
    /// <summary>
    /// 翻译URL也地路
    /// </summary>
    public enum LangeuageURL
    {
        /// <summary>
        /// The members match LangeuageEnum one for one, apart from the name YiRUL.
        /// </summary>
        KazakhURL = 1,//哈萨克文翻译
        KoreanURL,//朝鲜语翻译
        TibetanURL,//藏文翻译
        UyghurURL,//维吾尔语翻译
        MongolianURL,//蒙古文翻译
        YiRUL//彝文
    }
}
