namespace Lanletec.EAP.DB.SQLite
{
    /// <summary>
    /// 事务模板。
    /// </summary>
    public delegate void SQLiteTransactionTemplate();
}
