using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using FENLEVIA.UserClient;
using Xunit;

// 每个测试启动一个新的平台替身（stubs/devapi.py），像用户一样操作 MainForm
public class MainFormTests : IDisposable
{
    readonly Process stub = Process.Start(new ProcessStartInfo("python3", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/devapi.py")) { UseShellExecute = false });
    readonly MainForm form = new MainForm();

    public MainFormTests()
    {
        for (int i = 0; i < 50; i++)
            try { new TcpClient("127.0.0.1", 8080).Close(); break; } catch { Thread.Sleep(100); }
        form.Show();
    }

    public void Dispose()
    {
        form.Close();
        if (!stub.HasExited) stub.Kill();
        stub.WaitForExit();
    }

    void Login(string user = "test", string pwd = "123456")
    {
        form.txtUser.Text = user;
        form.txtPwd.Text = pwd;
        form.btnLogin.PerformClick();
    }

    [Fact]
    public void LoginShowsAccountAndRemembersIt()
    {
        Login("", "");
        Assert.Equal("请输入用户名和密码", form.lblStatus.Text);
        Login("test", "bad");
        Assert.Equal("用户名或密码错误", form.lblStatus.Text);
        Assert.False(form.pnlWork.Enabled);
        form.chkRemember.Checked = true;
        Login();
        Assert.Contains("余额:10", form.lblAccount.Text);
        Assert.True(form.pnlWork.Enabled);
        Assert.Equal("123456", new MainForm().txtPwd.Text);
        stub.Kill();
        stub.WaitForExit();
        Login();
        Assert.Equal("无法连接服务器", form.lblStatus.Text);
    }
}
