namespace NewsSpider.Utility
{
    /// <summary>
    /// 公共常量
    /// </summary>
    public class CommonHelper
    {
        //SQLite数据库密码：所用的SQLite没有加密编解码器，非空密码会使Open失败，为空时SetPassword不设密码
        public const string SQLITEPASSWORD = "";
    }
}
