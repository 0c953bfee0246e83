/*
 * Supplies the task lists the views bind to; every getter builds a new empty list, stores it in
 * the shared static field and returns it, so a later call replaces the field but leaves lists
 * already handed out untouched.
 */
using System.Collections.Generic;

namespace PdfSafeClientGui
{
    public class TestData
    {
        private static List<Task> testTaskList;

        public static List<Task> GetSignData()//（显示单文件签名的数据
        {
            testTaskList = new List<Task>();

            return testTaskList;
        }

        public static List<Task> GetOlSignData()//（批量签名的数据
        {
            testTaskList = new List<Task>();

            return testTaskList;
        }

        public static List<Task> GetEncryData()//（显示单文件加密的数据
        {
            testTaskList = new List<Task>();
         
            return testTaskList;
        }

        public static List<Task> GetDecryData()//（显示单文件解密的数据
        {
            testTaskList = new List<Task>();

            return testTaskList;
        }

        public static List<Task> GetTsaData()//（时间戳信息界面的数据
        {
            testTaskList = new List<Task>();

            return testTaskList;
        }
    }
}
