/*
 * Each test gets a new form only after the stub answers CheckName. Tests press buttons found by
 * name, read the status label, and push SMS texts into the stub through its /sms endpoint. Dispose
 * kills the stub, and the login test calls it partway through to check the no-connection message.
 * Balances, phone numbers and limits come from the stub's data.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FENLEVIA.UserClient;
using Xunit;

// 每个测试启动新的平台替身 stubs/devapi.py，像用户一样操作 MainForm
public class MainFormTests : IDisposable
{
    /// <summary>
    /// The path is relative to the test run's working directory.
    /// </summary>
    readonly Process stub = Process.Start("python3", "../../../../stubs/devapi.py");
    readonly MainForm form = new MainForm();

    public MainFormTests()
    {
        // A non-empty answer means the stub is listening.
        Wait(() => HttpHelper.GetTxt("http://127.0.0.1:8080/CheckName.html") != "");
        form.Show();
    }

    public void Dispose()
    {
        if (!stub.HasExited) stub.Kill();
        stub.WaitForExit();
    }

    string Click(string button)
    {
        ((Button)form.Controls.Find(button, true)[0]).PerformClick();
        return form.lblStatus.Text;
    }

    string Login(string user = "test", string pwd = "123456")
    {
        form.txtUser.Text = user;
        form.txtPwd.Text = pwd;
        return Click("登录");
    }

    void Sms(string text) => HttpHelper.Post("http://127.0.0.1:8080/sms", "mobile=" + form.txtPhone.Text + "&text=" + text);

    void Wait(Func<bool> done)
    {
        // Polls up to 50 times at 100 ms (about 5 seconds), pumping messages so timer ticks can
        // run, then asserts.
        for (int i = 0; i < 50 && !done(); i++) { Application.DoEvents(); Thread.Sleep(100); }
        Assert.True(done());
    }

    [Fact]
    public void Login_ShowsAccount_RemembersIt()
    {
        Assert.Equal("请填写完整", Login("", ""));
        Assert.Equal("用户名或密码错误", Login("test", "bad"));
        Assert.False(form.pnlWork.Enabled);
        form.chkRemember.Checked = true;
        Login();
        Assert.Contains("余额:10", form.lblAccount.Text);
        // A new form reads credentials back from the saved map, which proves they persisted.
        Assert.Equal("123456", new MainForm().txtPwd.Text);
        // Once the stub is killed, the next request gets an empty answer.
        Dispose();
        Assert.Equal("无法连接服务器", Login());
    }

    [Fact]
    public void Register_MakesAnAccountOnce()
    {
        // Ticks make the name unique for each run.
        string name = "u" + DateTime.Now.Ticks;
        Login(name, "pw");
        Assert.Equal("注册成功", Click("注册"));
        Assert.Equal("用户名已被占用", Click("注册"));
        Login(name, "pw");
        Assert.Contains("余额:0", form.lblAccount.Text);
    }

    [Fact]
    public void Numbers_AreTaken_Blacklisted_Released()
    {
        Login();
        Assert.Equal("淘宝 0.5 ★", form.lstCategory.Items[0]);
        Assert.Equal("验证码", form.Config.Keyword);
        Click("取号");
        Click("号码加黑");
        Click("取号");
        Click("取号");
        // The stub's refusal fails the 11-digit pattern, so it appears as the status text.
        Assert.Equal("已占用2个号码", Click("取号"));
        Click("释放号码");
        Click("取号");
        Assert.Equal("13800000002", form.txtPhone.Text);
        Assert.Contains("取号 13800000003", File.ReadAllText("log/" + DateTime.Now.ToString("yyyyMMdd") + ".txt"));
    }

    [Fact]
    public void Sms_ByHand_ByTimer_CodeDrawn_Charged()
    {
        Login();
        form.Config.IsDraw = true;
        Click("取号");
        Assert.Equal("尚未收到短信", Click("获取短信"));
        Sms("【淘宝】您的验证码123456，5分钟内有效");
        Click("获取短信");
        Assert.Equal("123456", form.txtSms.Text);
        Click("刷新");
        Assert.Contains("余额:9.5", form.lblAccount.Text);
        form.Config.IsGetSms = form.Config.IsReGetSms = true;
        // One-second polling and timeout let the first number expire, be blacklisted and be
        // replaced without a click. Flag false expects the code before the keyword.
        form.Config.TimerSecond = form.Config.LastSecond = 1;
        form.Config.Flag = false;
        Click("取号");
        Wait(() => form.txtPhone.Text == "13800000002");
        Sms("654321是您的验证码");
        Wait(() => form.txtSms.Text == "654321");
        // Text with no code comes back unchanged.
        Assert.Equal("无码", form.Draw("无码"));
    }

    [Fact]
    public void TopUp_OnceACard()
    {
        Login();
        form.txtCard.Text = "CARD01";
        Assert.Equal("充值成功", Click("充值"));
        // The second use of the same card is refused, so the balance reflects only one top-up.
        Assert.Equal("充值卡无效或已使用", Click("充值"));
        Assert.Contains("余额:20", form.lblAccount.Text);
    }
}
