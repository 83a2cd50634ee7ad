using Xunit;
public class HomeScratchTests : PlayerTest
{
	[Fact]
	public void Scratch()
	{
		string o = Run("wait 900");
		ModelManager.SetCoroutine(ModelManager.MenuDataModel.Login(MenuDataModel.Instance.Guid, (UserParam res) => { ModelManager.UserDataModel.uParam = res; }));
		for (int i = 0; i < 100 && ModelManager.UserDataModel.uParam == null; i++) { Run("wait 1"); System.Threading.Thread.Sleep(2); }
		foreach (string line in System.IO.File.ReadAllLines("/tmp/home/scratch.txt"))
		{
			if (line.StartsWith("sleep")) { for (int i = 0; i < int.Parse(line.Split(' ')[1]); i++) { o += Run("wait 1"); System.Threading.Thread.Sleep(1); } continue; }
			o += "> " + line + "\n" + Run(line);
		}
		var bf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance;
		if (HomeMenu.instance != null) o += "HomeMenu.nowMode=" + typeof(HomeMenu).GetField("nowMode", bf).GetValue(HomeMenu.instance) + " conn=" + typeof(HomeMenu).GetField("isConnecting", bf).GetValue(HomeMenu.instance) + " err=" + MenuDataModel.Instance.ErrorMsg + "\n";
		o += "Tut.nowMode=" + typeof(TutorialManager).GetField("nowMode", bf).GetValue(null) + " state=" + Config.tutorialState + " overlays=" + UIManager.overLayCnt + "\n";
		System.IO.File.WriteAllText("/tmp/home/scratch-out.txt", o);
	}
}
