using System.Windows.Forms;

namespace PrinoVex.Gadgets
{
    /// <summary>
    /// The buttons an alert offers.
    /// </summary>
    public enum Choice
    {
        OK,
        YESNO
    }

    /// <summary>
    /// Message boxes of the program.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Shows the text with an OK button.
        /// </summary>
        public static DialogResult ShowAlert(string p_strTitle, string p_strText)
        {
            return ShowAlert(p_strTitle, p_strText, Choice.OK);
        }

        /// <summary>
        /// Shows the text with the buttons of the choice and returns the one pressed.
        /// </summary>
        public static DialogResult ShowAlert(string p_strTitle, string p_strText, Choice p_objChoice)
        {
            if (p_objChoice == Choice.YESNO)
            {
                return MessageBox.Show(p_strText, p_strTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            }
            return MessageBox.Show(p_strText, p_strTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
