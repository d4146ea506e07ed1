/*
 * Plain data classes with settable properties: one for the account values returned by user
 * verification, one for a category entry.
 */
namespace FENLEVIA.UserClient
{
    #region
    /// <summary>
    /// 用户信息验证返回结果
    /// </summary>
    public class UserModel
    {
        public string Uid { get; set; }

        public string InCome { get; set; }

        public decimal Balance { get; set; }

        public string Token { get; set; }

        public int UsedMax { get; set; }
    } 
    #endregion
    public class ResponseCategory
    {
        public int CategoryID { get; set; }
        public string Name { get; set; }
        public string Keyword { get; set; }
        /// <summary>
        /// Flag is a string here, while UserConfig.Flag is a bool, so moving a value between them
        /// needs a conversion.
        /// </summary>
        public string Flag { get; set; }
        public decimal Price { get; set; }
        public bool IsCollect { get; set; }
    }
}
