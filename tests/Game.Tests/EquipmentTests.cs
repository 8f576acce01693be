/*
 * Walks from Home through the trainer menu and hero list to the first hero's equipment page. It
 * tries to craft slot 6 without enough materials, then equips slot 1. Canned replies give the
 * player one hero and a bag. The 1605 reply reports slot 0 filled and empties the bag of 24001.
 * The test checks the screens, the single equip request and the final labels.
 */
using Xunit;

namespace Game.Tests
{
	public class EquipmentTests
	{
		const string Center = PlayRun.Center;
		const string Slots = Center + "UIHeroEquipInfo(Clone)/Main/Panel_EquipToggle_1/Equip/Item_";

		[Fact]
		public void EquipSendsItsRequestAndTheSlotFollowsAndCraftingWithoutMaterialsSendsNothing()
		{
			var run = new PlayRun();
			// Puts one card (uid 1, hero 10000100) into the login card list, so the hero list has
			// a row svi00 to open.
			run.Replies["101"] = run.Replies["101"].Replace("\"cmd\": 400, \"data\": {\"0\": {}}", "\"cmd\": 400, \"data\": {\"0\": {\"1\": {\"0\": 10000100}}}");
			// Guardian's six slots take 24001-24006; the bag holds one 24001 and two of the three 24007 that craft 24006.
			run.Replies["1603"] = "[{\"cmd\": 1604, \"data\": {\"0\": {\"0\": 10000100}}}, {\"cmd\": 1602, \"data\": {\"0\": {\"24001\": 1, \"24007\": 2}}}]";
			// The equip answer fills slot 0 with 24001 and sets the bag's 24001 count to 0.
			run.Replies["1605"] = "[{\"cmd\": 1606, \"data\": {\"1\": 10000100, \"2\": {\"equip\": {\"0\": 24001}}}}, {\"cmd\": 1602, \"data\": {\"0\": {\"24001\": 0}}}]";
			run.Run(PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/StrengthBtn\nwait 2\nclick " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_HeroList\nwait 2\n"
				+ "click " + PlayRun.Right + "SV_HeroList_All(Clone)/svi00\nwait 3\nclick " + PlayRun.Right + "UIHeroInfo(Clone)/Hero_interview/Equip_Now/Button_GO\nwait 3\n"
				+ "click " + Slots + "6\nwait 1\nclick " + Center + "UIEquipCombine(Clone)/Combine/Button_combine\nwait 1\nscreen\n"
				+ "click " + Center + "UI_MessageBox2(Clone)/Colliders/1btn_yes\nclick " + Center + "UIEquipCombine(Clone)/Main/Button_cancel\nwait 1\n"
				+ "click " + Slots + "1\nwait 1\nclick " + Center + "UIEquipCombine(Clone)/Main/Button_equip\nwait 1\nclick " + Center + "UI_MessageBox2(Clone)/Colliders/2btn_yes\nwait 2\nscreen");

			Assert.Contains(PlayRun.Right + "SV_HeroEquipList(Clone)/svi00/Sprite_star [star1]\n", run.Output);
			Assert.Contains("UIHeroEquipList(Clone)/CountLabel/Label = 1/1\n", run.Output);
			Assert.Contains("Equip/Item_1/Label_Status = Can equip\n", run.Output);
			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/Label_content = Not enough materials.\n", run.Output);
			// With two of the three 24007 needed, crafting only shows the shortage box and no 1609
			// request leaves.
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":1609"));
			// Item_1 is sent as slot index 0, for card 10000100 and item 24001.
			Assert.Contains("{\"cmd\":1605,\"key\":4,\"data\":{\"0\":10000100,\"1\":0,\"2\":24001}}", run.Requests);
			Assert.Equal("Guardian", run.Label("UIHeroEquipInfo(Clone)/Main/Label_title"));
			// Once equipped, Item_1 shows no status, while Item_2 stays Missing because the bag
			// never held 24002.
			Assert.Null(run.Label("Equip/Item_1/Label_Status"));
			Assert.Equal("Missing", run.Label("Equip/Item_2/Label_Status"));
		}
	}
}
