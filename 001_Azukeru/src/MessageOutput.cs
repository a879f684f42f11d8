/*
 * Turns a StateList code into a Japanese message and shows it in a message box titled by the
 * PhaseList step.
 */
using System.Windows.Forms;

namespace Azukeru
{
    public class MessageOutput
    {
        /// <summary>
        /// Indexed by the PhaseList constants 0 to 4 in the same order; a phase outside that range
        /// makes Message throw IndexOutOfRangeException.
        /// </summary>
        static readonly string[] phaseTitle = { "ログイン", "フォルダ一覧", "フォルダ作成", "タグ", "転送" };

        /// <summary>
        /// SERVER_ERROR has no case of its own and, like any unlisted code, falls to the default
        /// text.
        /// </summary>
        public static string GetText(int state)
        {
            switch (state)
            {
                case StateList.SUCCESS: return "転送が完了しました。";
                case StateList.INVALID_COMMAND_PARAM: return "起動パラメータが正しくありません。";
                case StateList.NETWORK_ERROR: return "サーバーに接続できません。ネットワークを確認してください。";
                case StateList.LOGIN_FAILED: return "ログインできませんでした。IDとパスワードを確認してください。";
                case StateList.SESSION_ERROR: return "セッションが無効です。再度ログインしてください。";
                case StateList.FILE_NOT_FOUND: return "転送するファイルがありません。";
                case StateList.CAPACITY_OVER: return "空き容量が不足しています。";
                case StateList.FOLDER_EXIST: return "同じ名前のフォルダが既にあります。";
                case StateList.FOLDER_NAME_EMPTY: return "フォルダ名を入力してください。";
                case StateList.TAG_INVALID: return "タグが正しくありません。空のタグは付けられません。";
                case StateList.TAG_NONE_CHECK: return "タグがチェックされていません。";
                default: return "サーバーでエラーが発生しました。";
            }
        }

        /// <summary>
        /// The icon is Information only for SUCCESS and Exclamation for every other code; the call
        /// blocks until the user presses OK.
        /// </summary>
        public void Message(int state, int phase)
        {
            MessageBox.Show(GetText(state), phaseTitle[phase],
                MessageBoxButtons.OK, state == StateList.SUCCESS ? MessageBoxIcon.Information : MessageBoxIcon.Exclamation);
        }
    }
}
