/*
 * Fills the arena results table from the judge data in BattleData. Each of up to 16 player slots
 * that exists is read, and a hidden template row is cloned for it. Each clone is tagged with its
 * rank in its name, and the clones are sorted by that rank. They are then moved into the list
 * content and shown, and rows get alternating backgrounds. The local player's row is highlighted,
 * and their rank is written to the result panel.
 */
using COMMON;
using UnityEngine;
using UnityEngine.UI;
using Base.TOOL;

namespace Module.Battle.View
{
    public class ViewBattleAccountsArena : ViewBattleAccounts
    {
        public override void ShowAccounts()
        {
            var playerChild = new global::System.Collections.Generic.List<GameObject>();
            var playerTransform = transform.Find("PlayersInfo/Players/Viewport/Content");
            IDataNode localdata = Common.FindData("BattleData", "LocalPlayerData", "ID");
            // Stays 0 when no local player ID is stored, and then any slot whose ID equals 0 is
            // highlighted.
            var localID = 0;
            if (localdata != null)
            {
                localID = localdata.GetValue<int>();
            }
            // Slots are probed by name from Player0 to Player15; a slot with no data node is
            // skipped.
            for (var i = 0; i < 16; i++)
            {
                var ID = Common.FindData("BattleData", "JudgeData", "Player" + i);
                if (ID != null)
                {
                    var nID = ID.GetValue<int>();
                    var teamID = Common.FindData("BattleData", "JudgeData", "Player" + i, "TeamID").GetValue<int>();
                    var hp = Common.FindData("BattleData", "JudgeData", "Player" + i, "HP").GetValue<float>();
                    var maxHp = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "MaxHP", "value");
                    var name = Common.FindData("BattleData", "JudgeData", "Player" + i, "Name").GetValue<string>();
                    var avatar = Common.FindData("BattleData", "JudgeData", "Player" + i, "AvatarID").GetValue<int>();
                    var color = Common.FindData("BattleData", "JudgeData", "Player" + i, "ColorID").GetValue<int>();
                    // 击中数(包括击中玩家的AI)
                    var demage = Common.FindData("BattleData", "JudgeData", "Player" + i, "DamageDone").GetValue<float>();
                    // 击杀数
                    var kill = Common.FindData("BattleData", "JudgeData", "Player" + i, "Kill").GetValue<int>();
                    var death = Common.FindData("BattleData", "JudgeData", "Player" + i, "Death").GetValue<int>();
                    var score = Common.FindData("BattleData", "JudgeData", "Player" + i, "Score").GetValue<int>();
                    var rank = Common.FindData("BattleData", "JudgeData", "Player" + i, "Rank").GetValue<int>();
                    var playerTemplate = transform.Find("PlayersInfo/Players/Viewport/Content/PlayerInfo").gameObject;
                    // Hiding the template first makes every clone start inactive too. The clones
                    // are parented to the Viewport, outside Content, until they have been sorted.
                    playerTemplate.gameObject.SetActive(false);
                    var item = Instantiate(playerTemplate, playerTemplate.transform.parent.parent);
                    item.transform.localScale = Vector3.one;
                    item.transform.Find("Rank").GetComponent<Text>().text = rank.ToString();
                    item.transform.Find("AvatarImageBg/Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("UIs/head" + avatar);
                    item.transform.Find("Color").GetComponent<Image>().color = GlobeValue.CommonPlayerUIColors[color];
                    item.transform.Find("Name").GetComponent<Text>().text = name;
                    // Damage is cut to an integer and then divided with integer division, e.g.
                    // 1250.7 → 1250 → 12.
                    item.transform.Find("Hit").GetComponent<Text>().text = ((int)demage / 100).ToString();
                    item.transform.Find("Kill").GetComponent<Text>().text = kill.ToString();
                    item.transform.Find("Death").GetComponent<Text>().text = death.ToString();
                    item.transform.Find("Score").GetComponent<Text>().text = score.ToString();
                    // The sort below reads the rank back from this "Player@<rank>" name, so the
                    // name must keep exactly one '@' followed by an integer.
                    item.name = "Player@" + rank;
                    playerChild.Add(item);
                    if (nID == localID)
                    {
                        item.transform.Find("SelfBg").gameObject.SetActive(true);
                        // Ranks 1–3 each have their own text key. Any other rank uses a shared
                        // text with "XXX" replaced, e.g. rank 5 gives the text with 5 in place of
                        // XXX.
                        if (rank >= 1 && rank <= 3)
                        {
                            transform.Find("RankResultPanel/BgImage/RankText").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_" + rank);
                        }
                        else
                        {
                            transform.Find("RankResultPanel/BgImage/RankText").GetComponent<Text>().text = Languages
                                    .GetTextByKey("battle_account_ranknum_4orlater").Replace("XXX", rank.ToString());
                        }
                    }
                }
            }
            // Ascending by rank. Rows with equal ranks compare as equal, and List.Sort does not
            // keep their original order.
            playerChild.Sort(delegate (GameObject o1, GameObject o2)
            {
                var rank1 = int.Parse(o1.name.Split('@')[1]);
                var rank2 = int.Parse(o2.name.Split('@')[1]);
                return rank1.CompareTo(rank2);
            });
            for (var i = 0; i < playerChild.Count; i++)
            {
                // Rows are added in sorted order after Content's existing children, and only shown
                // once they are in place.
                playerChild[i].transform.SetParent(playerTransform);
                playerChild[i].SetActive(true);
            }
            // Starts at child index 1, leaving child 0 unchanged. Odd indices get the dark
            // background and even ones the light, e.g. children 1 and 3 dark, 2 and 4 light.
            for (var i = 1; i < playerTransform.childCount; i++)
            {
                if (i % 2 != 0)
                {
                    playerTransform.GetChild(i).Find("bgDark").gameObject.SetActive(true);
                    playerTransform.GetChild(i).Find("bgLight").gameObject.SetActive(false);
                }
                else
                {
                    playerTransform.GetChild(i).Find("bgDark").gameObject.SetActive(false);
                    playerTransform.GetChild(i).Find("bgLight").gameObject.SetActive(true);
                }
            }
        }
    }
}
