/*
 * Pass-through layer over ArticlesSQLiteDAL. Each method forwards its arguments unchanged to the
 * matching method of one DAL instance and returns that method's result, with no checks of its own.
 * The condition strings for query, delete and grid binding are handed on exactly as given.
 */
using System.Collections.Generic;
using NewsSpider.Model;
using NewsSpider.DAL;
using System.Windows.Forms;

namespace NewsSpider.BLL
{
    public class ArticlesSQLiteBLL
    {
        /// <summary>
        /// A new DAL object is created for each ArticlesSQLiteBLL; WebSites creates a new BLL for
        /// every article it inserts.
        /// </summary>
        private ArticlesSQLiteDAL asnewDAL = new ArticlesSQLiteDAL();

        //查询所有的文章
        public List<Articles> GetAllArticlesBLL()
        {
            return asnewDAL.GetAllArticlesDAL();
        }

        //根据条件查询文章
        public List<Articles> GetArticlesByWhereBLL(string strSql)
        {
            return asnewDAL.GetArticlesByWhereDAL(strSql);
        }

        //添加文章
        public int InsertArticlesBLL(Articles asnew)
        {
            return asnewDAL.InsertArticlesDAL(asnew);
        }

        //修改文章
        public int UpdateArticlesBLL(Articles asnew)
        {
            return asnewDAL.UpdateArticlesDAL(asnew);
        }

        //删除文章
        public int DeleteArticlesBLL(string strSql)
        {
            return asnewDAL.DeleteArticlesDAL(strSql);
        }

        //调用方法
        public void BindArticlesBLL(DataGridView dgv, string strSql)
        {
            asnewDAL.BindArticlesDAL(dgv, strSql);
        }
    }
}
