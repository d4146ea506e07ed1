namespace FENLEVIA.UserClient
{
    public class ServerList
    {
        /// <summary>
        /// 登陆
        /// </summary>
        public static readonly string LoginIn = string.Format("http://{0}/DevApi/loginIn", Properties.Settings.Default.Url); 
        /// <summary>
        /// 取号
        /// </summary>
        public static readonly string GetPhone = string.Format("http://{0}/DevApi/getMobilenum", Properties.Settings.Default.Url); 
        /// <summary>
        /// 获取短信
        /// </summary>
        public static readonly string GetMessage = string.Format("http://{0}/DevApi/getVcodeAndReleaseMobile", Properties.Settings.Default.Url);
        /// <summary>
        /// 获取分类列表
        /// </summary>
        public static readonly string GetCategory = string.Format("http://{0}/DevApi/GetCategoryList",Properties.Settings.Default.Url);
        /// <summary>
        /// 充值
        /// </summary>
        public static readonly string TopUp = string.Format("http://{0}/DevApi/TopUp", Properties.Settings.Default.Url);
        /// <summary>
        /// 获取信息
        /// </summary>
        public static readonly string GetIncome = string.Format("http://{0}/DevApi/GetIncome", Properties.Settings.Default.Url); 
        /// <summary>
        /// 释放号码
        /// </summary>
        public static readonly string CancelPhone = string.Format("http://{0}/DevApi/cancelSMSRecvAll", Properties.Settings.Default.Url);
        /// <summary>
        /// 号码加黑
        /// </summary>
        public static readonly string AddBlack = string.Format("http://{0}/DevApi/addIgnoreList", Properties.Settings.Default.Url);

        /// <summary>
        /// Unlike the DevApi entries, these two have no documentation comment and address HTML
        /// pages directly under the host.
        /// </summary>
        public static readonly string Register = string.Format("http://{0}/UserRegister.html", Properties.Settings.Default.Url);
        public static readonly string CheckName = string.Format("http://{0}/CheckName.html", Properties.Settings.Default.Url); 
    }
}
