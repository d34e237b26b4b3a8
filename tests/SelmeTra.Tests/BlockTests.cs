/*
 * Drives the block management forms through the Ui helpers and checks both what their list views
 * show and what is written to the .block files under BlockFun.BlockPath(). A category is one
 * .block file, and a group is an entry inside it. BlockFun.ReadCodes returns a group's memo and
 * its code selection. The main test must keep its steps in order, because each step works on the
 * nodes and files that the step before made or renamed.
 */
using System.IO;
using System.Windows.Forms;
using STData;
using Xunit;

namespace SelmeTra.Tests
{
    public class BlockTests
    {
        /// <summary>
        /// Collects the item texts in list order, so the asserts that use it also check the order
        /// of the codes.
        /// </summary>
        static string[] Codes(ListView lsv)
        {
            var codes = new string[lsv.Items.Count];
            for (int i = 0; i < codes.Length; i++) codes[i] = lsv.Items[i].Text;
            return codes;
        }

        /// <summary>
        /// Sets up the frmBlockEdit that the next button click opens: it fills in the name and memo
        /// and confirms.
        /// </summary>
        static void Edit(string name, string memo)
        {
            Ui.On<frmBlockEdit>(f => { f.SetName(name); f.SetMemo(memo); Ui.Click(f, "btnEnter_Click"); });
        }

        [Fact]
        public void ManageACategoryAndItsGroup()
        {
            Ui.Run(() =>
            {
                var frm = new frmBlockManage();
                Ui.Click(frm, "frmBlockManage_Load");
                var lsv = Ui.Field<ListView>(frm, "lsvStock");

                // With the root node selected, the add makes a category, which is a new file. With
                // a category selected, as below, it makes a group inside that file.
                Ui.Select(frm, "trv", "板块");
                Edit("测试分类", "分类说明");
                Ui.Click(frm, "btnAddBlock_Click");
                Assert.True(File.Exists(BlockFun.BlockPath() + "测试分类.block"));

                Ui.Select(frm, "trv", "板块", "测试分类");
                Edit("测试组", "组说明");
                Ui.Click(frm, "btnAddBlock_Click");

                // add three Shanghai stocks from 上证Ａ股 through frmStockAdd
                Ui.Select(frm, "trv", "板块", "测试分类", "测试组");
                Ui.On<frmStockAdd>(add =>
                {
                    Ui.Click(add, "frmStockAdd_Load");
                    Ui.Select(add, "trv", "系统板块", "上证Ａ股");
                    var list = Ui.Field<ListView>(add, "lsvStock");
                    // The system group 上证Ａ股 lists ten codes, and the three checked first are added
                    // as 600001 to 600003.
                    Assert.Equal(10, list.Items.Count);
                    for (int i = 0; i < 3; i++) list.Items[i].Checked = true;
                    Ui.Click(add, "btnAdd_Click");
                    Ui.Click(add, "btnClose_Click");
                });
                Ui.Click(frm, "btnAddStock_Click");
                Assert.Equal(new[] { "600001", "600002", "600003" }, Codes(lsv));

                // remove the checked one
                lsv.Items[1].Checked = true;
                // Only the checked item, 600002, is removed, from both the list and the group in
                // the file.
                Ui.Click(frm, "btnDelStock_Click");
                Assert.Equal(new[] { "600001", "600003" }, Codes(lsv));
                CSelection sel = null;
                // ReadCodes returns the group's memo and fills sel by ref, and two codes are left
                // after the delete.
                Assert.Equal("组说明", BlockFun.ReadCodes(BlockFun.BlockPath() + "测试分类.block", "测试组", ref sel));
                Assert.Equal(2, sel.SelectedNumber);
                Assert.True(sel.IsSelected(Market.No("600003")));

                // rename the group, then the category
                Edit("改名组", "新的组说明");
                // The group is still the selected node, so this edit renames the group rather than
                // the category.
                Ui.Click(frm, "btnEditBlock_Click");
                Assert.Equal("新的组说明", BlockFun.ReadCodes(BlockFun.BlockPath() + "测试分类.block", "改名组", ref sel));
                Ui.Select(frm, "trv", "板块", "测试分类");
                Edit("改名分类", "新的分类说明");
                Ui.Click(frm, "btnEditBlock_Click");
                // Renaming a category renames its file, so the old file is gone.
                Assert.False(File.Exists(BlockFun.BlockPath() + "测试分类.block"));
                Assert.Contains("新的分类说明", File.ReadAllText(BlockFun.BlockPath() + "改名分类.block"));

                // delete the group, then the category
                Ui.Select(frm, "trv", "板块", "改名分类", "改名组");
                Ui.Click(frm, "btnDelBlock_Click");
                // Reading a group that no longer exists leaves sel null.
                BlockFun.ReadCodes(BlockFun.BlockPath() + "改名分类.block", "改名组", ref sel);
                Assert.Null(sel);
                Ui.Select(frm, "trv", "板块", "改名分类");
                Ui.Click(frm, "btnDelBlock_Click");
                Assert.False(File.Exists(BlockFun.BlockPath() + "改名分类.block"));
                frm.Dispose();
            });
        }

        [Fact]
        public void SystemGroupsAreCodePatterns()
        {
            CSelection sel = null;
            string file = BlockFun.BlockPath() + "系统板块.block";
            BlockFun.ReadCodes(file, "上证Ａ股", ref sel);
            Assert.Equal(10, sel.SelectedNumber);
            BlockFun.ReadCodes(file, "深证Ａ股", ref sel);
            Assert.Equal(6, sel.SelectedNumber);
            Assert.False(sel.IsSelected(Market.No("300001")));
            BlockFun.ReadCodes(file, "没有的板块", ref sel);
            Assert.Null(sel);
            // The list holds codes and ? patterns separated by commas, ends with a comma, and is
            // filtered by the market argument "1".
            Assert.Equal(3, BlockFun.GetAllStock("600001,60100?,000001,", "1").SelectedNumber);
        }

        [Fact]
        public void EmptyNameIsRefused()
        {
            Ui.Run(() =>
            {
                var edit = new frmBlockEdit();
                edit.SetName("  ");
                // OnMessage is set before the click so that the message box raised by the check is
                // caught into Ui.Messages. DialogResult stays None, meaning the dialog does not
                // close.
                Ui.OnMessage();
                Ui.Click(edit, "btnEnter_Click");
                Assert.Equal(DialogResult.None, edit.DialogResult);
                Assert.Contains("名称不能为空", Ui.Messages[0]);
            });
        }
    }
}
