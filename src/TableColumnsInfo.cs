using System;

namespace FaceServerManager
{
    /// <summary>
    /// Whether one column of a grid is shown (TableColumnsStatus table). IsVisible is 0 or 1.
    /// </summary>
    class TableColumnsInfo
    {
        /// <summary>
        /// 序号
        /// </summary>
        private int id;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 表名
        /// </summary>
        private String tablename;

        public String TableName
        {
            get { return tablename; }
            set { tablename = value; }
        }

        /// <summary>
        /// 列标题
        /// </summary>
        private String columnsname;

        public String ColumnsName
        {
            get { return columnsname; }
            set { columnsname = value; }
        }

        /// <summary>
        /// 字段名
        /// </summary>
        private String fieldname;

        public String FieldName
        {
            get { return fieldname; }
            set { fieldname = value; }
        }

        /// <summary>
        /// 是否显示
        /// </summary>
        private int isvisible;

        public int IsVisible
        {
            get { return isvisible; }
            set { isvisible = value; }
        }
    }
}
