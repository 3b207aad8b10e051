/*
 * Pass-through layer over CatchWebsitesSQLiteDAL. Each method hands its arguments unchanged to the
 * matching DAL method and returns that method's result, with no validation or caching. Condition
 * strings for query, delete and DataGridView binding are passed on exactly as given.
 */
using System.Collections.Generic;
using NewsSpider.Model;
using NewsSpider.DAL;
using System.Windows.Forms;

namespace NewsSpider.BLL
{
    public class CatchWebsitesSQLiteBLL
    {
        /// <summary>
        /// Each CatchWebsitesSQLiteBLL instance owns its own DAL object; nothing is shared between
        /// instances.
        /// </summary>
        private CatchWebsitesSQLiteDAL csDAL = new CatchWebsitesSQLiteDAL();

        //查询所有的网站
        public List<CatchWebsites> GetAllCatchWebsitesBLL()
        {
            return csDAL.GetAllCatchWebsitesDAL();
        }

        //根据条件查询网站
        public List<CatchWebsites> GetCatchWebsitesByWhereBLL(string strSql)
        {
            return csDAL.GetCatchWebsitesByWhereDAL(strSql);
        }

        //添加网站
        public int InsertCatchWebsitesBLL(CatchWebsites cs)
        {
            return csDAL.InsertCatchWebsitesDAL(cs);
        }

        //修改网站
        public int UpdateCatchWebsitesBLL(CatchWebsites cs)
        {
            return csDAL.UpdateCatchWebsitesDAL(cs);
        }

        //删除网站
        public int DeleteCatchWebsitesBLL(string strSql)
        {
            return csDAL.DeleteCatchWebsitesDAL(strSql);
        }

        //调用方法
        public void BindCatchWebsitesBLL(DataGridView dgv,string strSql)
        {
            csDAL.BindCatchWebsitesDAL(dgv, strSql);
        }

    }
}
