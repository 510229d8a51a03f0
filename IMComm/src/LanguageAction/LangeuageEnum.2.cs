namespace IMComm.LanguageAction
{
    /// <summary>
    /// 这个不能随便动顺序，因为从服务器得到 语言的数字代表的是该语言在多语言字符串数组中的位置
    /// </summary>
    public enum LangeuageEnum:int
    {
        /// <summary>
        /// The server's language number is an index into the multilingual string array, starting at
        /// Tibetan = 0, so member order must not change.
        /// </summary>
        Tibetan,            //藏族
        Uyghur,             //维吾尔
        Kazakh,             //哈萨克
        Korean,             //朝鲜
        Chinese,            //汉语
        Mongolian,          //蒙古
        Yi                  //彝族
    }
}
