/*
 * Builds a window in which a user logs in to a server, picks a category, takes a phone number,
 * waits for an SMS to it and can pull a code out of that SMS. All server requests go through Call,
 * which posts with the current token and accepts only answers that match a success pattern. Any
 * other answer becomes the status text. Account merges JSON answers into User and redraws the
 * account line. The work panel stays disabled until Login succeeds. GetPhone starts the timer,
 * which polls GetSms until a message arrives or LastSecond is used up.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace FENLEVIA.UserClient;

public class MainForm : Form
{
    internal TextBox txtUser = new(), txtPwd = new() { UseSystemPasswordChar = true }, txtPhone = new(), txtSms = new() { Width = 300 }, txtCard = new();
    internal CheckBox chkRemember = new() { Text = "记住密码" };
    internal Label lblAccount = new() { AutoSize = true }, lblStatus = new() { Dock = DockStyle.Bottom };
    internal ListBox lstCategory = new();
    internal FlowLayoutPanel pnlWork = new() { Dock = DockStyle.Fill, Enabled = false };
    /// <summary>
    /// These defaults poll every 5 seconds, give up after 120, look for 6-digit codes, and expect
    /// the keyword before the code (Flag true).
    /// </summary>
    internal UserConfig Config = new() { TimerSecond = 5, LastSecond = 120, Length = 6, Flag = true };
    PropertyGrid grid = new() { Height = 300 };
    Timer timer = new();
    AttributeControlMap map = new();
    UserModel User;
    ResponseCategory[] categories;
    /// <summary>
    /// Counts the seconds assumed to have passed since the last GetPhone, which resets it; each
    /// tick adds TimerSecond.
    /// </summary>
    int waited;

    public MainForm()
    {
        Text = "用户客户端";
        Size = new(800, 600);
        var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        top.Controls.AddRange(new Control[] { txtUser, txtPwd, chkRemember, Btn("登录", Login), Btn("注册", Register), lblAccount });
        // Btn sets each button's Name to its caption, so buttons can be found by their visible
        // text. Release counts as done only when the answer is exactly "1".
        pnlWork.Controls.AddRange(new Control[] { lstCategory, txtPhone, txtSms, Btn("取号", GetPhone), Btn("获取短信", () => GetSms()),
            Btn("释放号码", () => { if (Call(ServerList.CancelPhone, "", "^1$") != null) Status("已释放全部号码"); }),
            Btn("号码加黑", () => { if (Black()) Status("号码已加黑"); }), Btn("刷新", () => Account(ServerList.GetIncome, "")), txtCard,
            Btn("充值", () => { if (!Empty(txtCard) && Account(ServerList.TopUp, "&card=" + Esc(txtCard.Text))) Status("充值成功"); }), grid });
        Controls.AddRange(new Control[] { pnlWork, top, lblStatus });
        grid.SelectedObject = Config;
        txtUser.Text = map.UserName;
        txtPwd.Text = map.Password;
        // Copies the selected category's keyword and keyword position into Config; a Flag of "1"
        // means the keyword comes first. Refresh makes the grid show the new values.
        lstCategory.SelectedIndexChanged += (s, e) => { Config.Keyword = Category.Keyword; Config.Flag = Category.Flag == "1"; grid.Refresh(); };
        // Elapsed time is counted in ticks, not measured. With TimerSecond 5 and LastSecond 120,
        // the 24th tick without an SMS reaches 120 and stops polling. A new number is taken only
        // if blacklisting the old one succeeded; GetPhone then resets waited and restarts the
        // timer.
        timer.Tick += (s, e) =>
        {
            waited += Config.TimerSecond;
            if (GetSms()) timer.Stop();
            else if (waited >= Config.LastSecond)
            {
                timer.Stop();
                Status("等待短信超时");
                if (Config.IsReGetSms && Black()) GetPhone();
            }
        };
    }

    Button Btn(string text, Action click)
    {
        var button = new Button { Text = text, Name = text, AutoSize = true };
        button.Click += (s, e) => click();
        return button;
    }

    void Status(string text) => lblStatus.Text = text;

    /// <summary>
    /// Returns true if any box is blank and shows one shared message for all of them.
    /// </summary>
    bool Empty(params TextBox[] boxes)
    {
        bool empty = boxes.Any(b => b.Text == "");
        if (empty) Status("请填写完整");
        return empty;
    }

    /// <summary>
    /// Turns null into an empty string, so before login the request carries a bare "token=".
    /// </summary>
    static string Esc(string value) => Uri.EscapeDataString(value ?? "");

    /// <summary>
    /// Needs a selected item; when SelectedIndex is -1, indexing the array throws.
    /// </summary>
    ResponseCategory Category => categories[lstCategory.SelectedIndex];

    // 应答不是成功的形状即是消息
    string Call(string url, string data, string success)
    {
        // The token always comes first, so each data fragment must start with "&".
        string answer = HttpHelper.Post(url, "token=" + Esc(User?.Token) + data);
        if (Regex.IsMatch(answer, success)) return answer;
        // An empty answer is shown as "cannot connect"; "not_receive" gets friendly text; any
        // other answer is shown as received.
        Status(answer == "" ? "无法连接服务器" : answer == "not_receive" ? "尚未收到短信" : answer);
        return null;
    }

    bool Account(string url, string data)
    {
        // Success means the answer starts with a JSON object.
        string answer = Call(url, data, "^{");
        if (answer == null) return false;
        // Populating the existing User keeps fields the answer leaves out. The first success
        // creates User, and its Token goes on every later call.
        JsonConvert.PopulateObject(answer, User = User ?? new UserModel());
        lblAccount.Text = string.Format("Uid:{0} 余额:{1} 收入:{2} 最大取号:{3}", User.Uid, User.Balance, User.InCome, User.UsedMax);
        return true;
    }

    /// <summary>
    /// Appends to one file per day, named yyyyMMdd.txt, in a log folder beside the executable.
    /// </summary>
    void Write(string line) =>
        new Log(AppDomain.CurrentDomain.BaseDirectory + "/log/" + DateTime.Now.ToString("yyyyMMdd") + ".txt").log(DateTime.Now + " " + line);

    void Login()
    {
        if (Empty(txtUser, txtPwd) || !Account(ServerList.LoginIn, "&uid=" + Esc(txtUser.Text) + "&pwd=" + Esc(txtPwd.Text))) return;
        // An unchecked box leaves any earlier saved credentials untouched.
        if (chkRemember.Checked) { map.UserName = txtUser.Text; map.Password = txtPwd.Text; map.Save(); }
        pnlWork.Enabled = true;
        Status("登录成功");
        // If the category request fails, the panel stays enabled with an empty list.
        string answer = Call(ServerList.GetCategory, "", @"^\[");
        if (answer == null) return;
        categories = JsonConvert.DeserializeObject<ResponseCategory[]>(answer);
        // List positions match the categories array, which lets Category map the selection back to
        // its record.
        lstCategory.DataSource = categories.Select(c => c.Name + " " + c.Price + (c.IsCollect ? " ★" : "")).ToList();
    }

    void Register()
    {
        if (Empty(txtUser, txtPwd)) return;
        // A plain GET; "1" means the name is free, "0" means taken, and anything else is treated
        // as no connection.
        string free = HttpHelper.GetTxt(ServerList.CheckName + "?name=" + Esc(txtUser.Text));
        if (free != "1") Status(free == "0" ? "用户名已被占用" : "无法连接服务器");
        else if (Call(ServerList.Register, "&name=" + Esc(txtUser.Text) + "&pwd=" + Esc(txtPwd.Text), "^1$") != null) Status("注册成功");
    }

    void GetPhone()
    {
        // Only an answer of exactly 11 digits counts as a number.
        string phone = Call(ServerList.GetPhone, "&pid=" + Category.CategoryID, @"^\d{11}$");
        if (phone == null) return;
        txtPhone.Text = phone;
        if (Config.IsCopyPhone) Clipboard.SetText(phone);
        Write("取号 " + phone);
        Status("取号成功");
        waited = 0;
        timer.Interval = Config.TimerSecond * 1000;
        // Polling starts only if IsGetSms is set; otherwise the SMS must be fetched by hand.
        timer.Enabled = Config.IsGetSms;
    }

    bool Black() =>
        Call(ServerList.AddBlack, "&pid=" + Category.CategoryID + "&mobiles=" + Esc(txtPhone.Text), "^1$") != null;

    bool GetSms()
    {
        // Success is "digits|text". For example, "1|abc" yields the SMS "abc", everything after
        // the first pipe.
        string answer = Call(ServerList.GetMessage, "&mobile=" + Esc(txtPhone.Text), @"^\d+\|");
        if (answer == null) return false;
        string sms = answer.Substring(answer.IndexOf('|') + 1);
        txtSms.Text = Config.IsDraw ? Draw(sms) : sms;
        // Copies the text as displayed, so with IsDraw on that is the extracted code.
        if (Config.IsCopySms) Clipboard.SetText(txtSms.Text);
        Write("短信 " + answer);
        Status("收到短信");
        return true;
    }

    /// <summary>
    /// With Flag true the pattern is keyword, any non-digits, then Length digits; with Flag false
    /// it is the code, non-digits, then the keyword. For keyword 验证码 and Length 6, "您的验证码123456，"
    /// gives 123456. The keyword is escaped so it matches literally. With no match the whole SMS is
    /// returned.
    /// </summary>
    internal string Draw(string sms)
    {
        string keyword = Regex.Escape(Config.Keyword ?? ""), code = @"(\d{" + Config.Length + "})";
        Match match = Regex.Match(sms, Config.Flag ? keyword + @"\D*" + code : code + @"\D*" + keyword);
        return match.Success ? match.Groups[1].Value : sms;
    }
}
