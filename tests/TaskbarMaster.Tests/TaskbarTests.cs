using System;
using System.Linq;
using Common;
using Stubs;
using Xunit;

namespace TaskbarMaster.Tests
{
    public class TaskbarTests : StandIn
    {
        [Theory]
        [InlineData(true, "A*(a1-,a2-,a3-) B(b1)")]
        [InlineData(false, "A(a1) B(b1) A(a2) A(a3)")]
        public void LoadReadsGroupsAndWindows(bool grouping, string expected)
        {
            Grouping = grouping;
            Open("A|a1", "B|b1", "A|a2", "A|a3");

            using (Taskbar tb = Taskbar.Load(false))
            {
                Assert.Equal(expected, Layout(tb.Tree));
                // Indices run from 0 over every button: four windows plus one button per group.
                // That gives 8 without grouping and 6 with it, where A's three windows share one
                // group and B keeps its own.
                Assert.Equal(Enumerable.Range(0, 8 - (grouping ? 2 : 0)), tb.Tree.All.Values.Select(d => d.Index));
                Assert.All(tb.Tree.DirectChildren.Values, d => Assert.Equal(TraybuttonType.Master, d.DataType));
                Assert.All(tb.Tree.DirectChildren.Nodes.SelectMany(g => g.DirectChildren.Values), d => Assert.Equal(TraybuttonType.Slave, d.DataType));
                // A button has an empty rectangle exactly when it is hidden.
                Assert.All(tb.Tree.All.Values, d => Assert.Equal(d.IsHidden, d.Rectangle.IsEmpty));
            }
        }

        [Fact]
        public void ExecuteMoveMovesGroupsAcrossAndWindowsWithin()
        {
            Open("A|a1", "A|a2", "B|b1", "C|c1");

            using (Taskbar tb = Taskbar.Load(true))
            {
                ITree<DataBase> copy = TreeDataBase.DeepCopy(tb.Tree);
                Assert.True(tb.StoreMoveButtonOrGroup(Command(tb, "C"), Command(tb, "A")));
                Assert.True(tb.StoreMoveButtonOrGroup(Command(tb, "a2"), Command(tb, "a1")));
                // Moving the deep copy with TreeDataBase.Move predicts the taskbar's result.
                TreeDataBase.Move(copy, Command(tb, "C"), Command(tb, "A"));
                TreeDataBase.Move(copy, Command(tb, "a2"), Command(tb, "a1"));

                Assert.True(tb.ExecuteMove());
                Assert.Equal("C(c1) A(a2,a1) B(b1)", Layout());
                Assert.Equal(Layout(), Layout(copy));
            }
            using (Taskbar tb = Taskbar.Load(true))
            {
                tb.StoreMoveButtonOrGroup(Command(tb, "a1"), Command(tb, "b1"));

                Assert.True(tb.ExecuteMove());
                // Aimed at b1 in another group, a1 takes its whole group A past B rather than
                // leaving A.
                Assert.Equal("C(c1) B(b1) A(a2,a1)", Layout());
            }
        }

        [Fact]
        public void ExecuteMoveFailsWhenAButtonHasVanished()
        {
            Open("A|a1", "B|b1");

            using (Taskbar tb = Taskbar.Load(true))
            {
                tb.StoreMoveButtonOrGroup(Command(tb, "b1"), Command(tb, "a1"));
                Explorer.Close("a1");

                Assert.False(tb.ExecuteMove());
                // Unlike TreeDataBase.Move below, storing a move to an unknown command gives false
                // instead of throwing.
                Assert.False(tb.StoreMoveButtonOrGroup(Command(tb, "b1"), 99999));
            }
        }

        [Fact]
        public void TreeMoveThrowsForACommandNotInTheTree()
        {
            Open("A|a1");

            using (Taskbar tb = Taskbar.Load(true))
            {
                Assert.Throws<ApplicationException>(() => TreeDataBase.Move(tb.Tree, Command(tb, "a1"), 99999));
            }
        }

        [Fact]
        public void OSCheckAcceptsTheStandInWindowsXP()
        {
            Assert.True(OSCheck.IsSupported);
            Assert.Equal("Win32NT 5.1.2600 Service Pack 2", Common.OperatingSystemVersion.Current.ToString());
        }
    }
}
