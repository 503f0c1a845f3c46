/*
 * Builds account requests and reads the stored account id. ParseAccountRid reads the "rid" field
 * from the JSON saved in the account_user_node table. The two Request methods create NetReq
 * objects aimed at Const.s_account_url, one for mail login and one for a forgotten-password mail.
 * Init resets the static AccountNewGame flag to false.
 */
using System.Text;

public class AccountLoginModel
{
    private static bool m_is_new_game = false;
    public static bool AccountNewGame
    {
        get { return m_is_new_game; }
        set { m_is_new_game = value; }
    }


     public static void Init()
     {
         AccountNewGame = false;
     }//end public static void Init()

     /// <summary>
     /// Returns string.Empty when the table or its m_data is absent; otherwise the JSON is parsed
     /// fresh on each call.
     /// </summary>
     public static string ParseAccountRid()
     {
         TableItem tb = Database.GetTable("account_user_node");
         if (tb != null && tb.m_data != null)
         {
             //解析登录数据.
             JSONObject obj_login_data = new JSONObject(tb.m_data, false);
             return obj_login_data["rid"].str;
         }
         return string.Empty;
     }
     //请求登录邮件.
     public static NetReq RequestLogin(string email, string password)
     {
         NetReq req = new NetReq(Const.s_account_url, "login", (short)NetMsgCode.MailLoginReq);

         // Only the upper-cased result of LYUtil.GetMd5 is sent, computed over the password with
         // the fixed suffix appended and turned into bytes with Encoding.Default.
         string s_md5 = password + "PASSWORD_SALT";
         byte[] bytes = Encoding.Default.GetBytes(s_md5);
         password = LYUtil.GetMd5(bytes).ToUpper();

         req.AddParam("key0", email);
         req.AddParam("key1", password);
         req.AddParam("key2", string.Empty);
         req.AddParam("key3", Const.ACCOUNT_LOGIN_PLATFROM);
         return req;
     }

     //请求发送忘记密码邮件.
     public static NetReq RequestForgetPassword(string email)
     {
         NetReq req = new NetReq(Const.s_account_url, "forget_passwd", ((short)NetMsgCode.MailLoginReq));

         req.AddParam("key0", email);
         return req;
     }//end public static NetReq RequestForgetPassword(string email)
}
