/*
 * Orders tree nodes: checked before indeterminate before unchecked, then bold before non-bold,
 * then nodes with an appearance image before those without, and finally by text.
 */
namespace solvoDor.iQNetScan
{
    using Infragistics.Win;
    using Infragistics.Win.UltraWinTree;
    using System;
    using System.Collections;
    using System.Windows.Forms;

    public class CheckedTreeSorter : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            UltraTreeNode treeNodeX = (UltraTreeNode) x;
            UltraTreeNode treeNodeY = (UltraTreeNode) y;
            return this.CompareImpl(treeNodeX, treeNodeY);
        }

        private int CompareImpl(UltraTreeNode TreeNodeX, UltraTreeNode TreeNodeY)
        {
            // Font and image tests run only when both checked states are equal.
            if (TreeNodeX.CheckedState.Equals(TreeNodeY.CheckedState))
            {
                if (TreeNodeX.Override.NodeAppearance.FontData.Bold.Equals(TreeNodeY.Override.NodeAppearance.FontData.Bold))
                {
                    if ((TreeNodeX.Override.NodeAppearance.Image == null) && (TreeNodeY.Override.NodeAppearance.Image == null))
                    {
                        // When both nodes have an image or both lack one, a culture-sensitive text
                        // comparison decides, so "Alpha" sorts before "Beta".
                        return String.Compare(TreeNodeX.Text, TreeNodeY.Text);
                    }
                    if ((TreeNodeX.Override.NodeAppearance.Image != null) && (TreeNodeY.Override.NodeAppearance.Image != null))
                    {
                        return String.Compare(TreeNodeX.Text, TreeNodeY.Text);
                    }
                    if (TreeNodeX.Override.NodeAppearance.Image != null)
                    {
                        return -1;
                    }
                    return 1;
                }
                // The bold values differ here, so the node whose value is True comes first, and X
                // sorts after Y whenever X is not True.
                if (TreeNodeX.Override.NodeAppearance.FontData.Bold.Equals(DefaultableBoolean.True))
                {
                    return -1;
                }
                return 1;
            }
            // When the states differ, a Checked X always comes first. An Indeterminate X comes
            // first only against an Unchecked Y, so Indeterminate against Checked returns 1. An
            // Unchecked X always sorts last.
            if (TreeNodeX.CheckedState.Equals(CheckState.Checked))
            {
                return -1;
            }
            if (TreeNodeX.CheckedState.Equals(CheckState.Indeterminate))
            {
                if (TreeNodeY.CheckedState.Equals(CheckState.Unchecked))
                {
                    return -1;
                }
                return 1;
            }
            return 1;
        }
    }
}
