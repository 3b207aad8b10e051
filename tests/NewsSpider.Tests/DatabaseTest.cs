/*
 * Gives every test empty tables. xUnit builds a new instance for each test, so this constructor
 * wipes both tables before each one, and on first use it also creates the database.
 */
using NewsSpider.DBSqlHelp;
using Xunit;

//各测试共用程序目录下的数据库和config.ini，所以依次运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NewsSpider.Tests
{
    /// <summary>
    /// 每个测试开始时清空两张表
    /// </summary>
    public abstract class DatabaseTest
    {
        protected DatabaseTest()
        {
            DBSQLiteHelper.ExecuteSql("delete from Articles");
            DBSQLiteHelper.ExecuteSql("delete from CatchWebsites");
        }
    }
}
