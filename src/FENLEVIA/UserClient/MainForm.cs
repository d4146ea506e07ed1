using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace FENLEVIA.UserClient
{
    public class MainForm : Form
    {
        internal TextBox txtUser = new TextBox(), txtPwd = new TextBox { UseSystemPasswordChar = true };
        internal CheckBox chkRemember = new CheckBox { Text = "记住密码", AutoSize = true };
        internal Button btnLogin;
        internal Label lblAccount = new Label { AutoSize = true }, lblStatus = new Label { Dock = DockStyle.Bottom };
        internal FlowLayoutPanel pnlWork = new FlowLayoutPanel { Dock = DockStyle.Fill, Enabled = false };
        internal AttributeControlMap map = new AttributeControlMap();
        internal UserModel User;

        public MainForm()
        {
            Text = "用户客户端";
            Size = new System.Drawing.Size(800, 600);
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] { txtUser, txtPwd, chkRemember, btnLogin = Btn("登录", Login), lblAccount });
            Controls.AddRange(new Control[] { pnlWork, top, lblStatus });
            txtUser.Text = map.UserName;
            txtPwd.Text = map.Password;
        }

        Button Btn(string text, Action click)
        {
            var b = new Button { Text = text, AutoSize = true };
            b.Click += (s, e) => click();
            return b;
        }

        void Status(string text) { lblStatus.Text = text; }

        static string Esc(string value) { return Uri.EscapeDataString(value ?? ""); }

        // 发送请求；应答不是成功的形状时把它当作消息显示（空串即连不上服务器），返回 null
        string Call(string url, string data, string success)
        {
            string answer = HttpHelper.Post(url, data);
            if (Regex.IsMatch(answer, success)) return answer;
            Status(answer == "" ? "无法连接服务器" : answer);
            return null;
        }

        void ShowUser(string json)
        {
            JsonConvert.PopulateObject(json, User = User ?? new UserModel());
            lblAccount.Text = string.Format("Uid:{0}  余额:{1}  收入:{2}  最大取号:{3}", User.Uid, User.Balance, User.InCome, User.UsedMax);
        }

        void Login()
        {
            if (txtUser.Text == "" || txtPwd.Text == "") { Status("请输入用户名和密码"); return; }
            string answer = Call(ServerList.LoginIn, "uid=" + Esc(txtUser.Text) + "&pwd=" + Esc(txtPwd.Text), "^{");
            if (answer == null) return;
            ShowUser(answer);
            if (chkRemember.Checked) { map.UserName = txtUser.Text; map.Password = txtPwd.Text; map.Save(); }
            pnlWork.Enabled = true;
            Status("登录成功");
        }
    }
}
