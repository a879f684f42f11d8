/*
 * Turns integer result codes from the sync process into modal Windows Forms message boxes with
 * fixed Japanese text. A single static method switches on the code, matching it against constants
 * from RefreshTokenException, imported by this using, and from OutputCode. It shows a titled box
 * with an OK button, or with Yes/No for the close confirmation. For two codes it puts an integer
 * argument into the text. No state is kept, so calls may come in any order, but each call blocks
 * its thread until the user closes the box.
 */
using ObroLor.RefreshToken;

namespace ObroLor
{
    /// <summary>
    /// Holds only a static method, so callers use it without creating an instance.
    /// </summary>
    class MessageOutput
    {
        /// <summary>
        /// Maps a sync result code to a modal message box. Only OUTPUT_CLOSE_CONFIRM asks the user
        /// something; every other code, including unlisted ones, returns DialogResult.None, so
        /// callers can only act on the result for that code.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowMessage(int ExceptionCode, int key1, int key2)
        {
            // The case labels come from two classes, so each must be a compile-time constant and
            // all values must differ. A clash between a RefreshTokenException value and an
            // OutputCode value would stop this switch from compiling.
            switch (ExceptionCode)
            {
                // Connection, memory and temporary-service errors use the Exclamation icon, while
                // record, file and quota failures such as NOT_FOUND use Hand. Changing an icon
                // changes only how the box looks, not what the method returns.
                case RefreshTokenException.ERROR_INTERNET_CONNECTION:
                    System.Windows.Forms.MessageBox.Show("ネットワークが接続されていません。接続されていることを確認してください。", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    break;
                case RefreshTokenException.ERROR_MEMORY:
                    System.Windows.Forms.MessageBox.Show("メモリーが不足しています。", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    break;
                case RefreshTokenException.ERROR_AUTHENTICATION_FAILED:
                    System.Windows.Forms.MessageBox.Show("認証できませんでした。再度、アカウント設定を行なって下さい。", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    break;
                case RefreshTokenException.ERROR_UNKNOWN_RESPONSE:
                    // This case and the next show the same text and differ only in the bracketed
                    // tag, which lets the user tell the two codes apart.
                    System.Windows.Forms.MessageBox.Show("同期できませんでした。Googleのサービスで一時的な問題が起きている可能性があります。数分後に再度同期を試して下さい。（UKR）", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    break;
                case RefreshTokenException.ERROR_TEMPORARY_ERROR:
                    System.Windows.Forms.MessageBox.Show("同期できませんでした。Googleのサービスで一時的な問題が起きている可能性があります。数分後に再度同期を試して下さい。（TMP）", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    break;
                case RefreshTokenException.ERROR_PICASA_QUOTA_EXCEEDED:
                    System.Windows.Forms.MessageBox.Show("Picasaの容量制限に達しています。容量をご確認下さい。画像アップロード設定の「縦横800ピクセル以内に縮小する」を選択すると、容量制限を回避できます。", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    break;
                case RefreshTokenException.NOT_FOUND:
                    // key1 is an int concatenated with a string, so ToString turns it into text.
                    // With key1 = 42, the box begins with "42" followed by the fixed message.
                    System.Windows.Forms.MessageBox.Show(key1 + "以下のレコードは、壊れています。\nGmail連絡先で削除してから、再度同期して下さい。\n", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    break;
                case RefreshTokenException.LOCKED:
                    // Here key1 is placed before the text as a count. A zero or negative value is
                    // shown as it is, since nothing checks it.
                    System.Windows.Forms.MessageBox.Show(key1 + "件のレコードは、Gmail連絡先サービスが他クライアントから書き込み中だったため、同期処理がスキップされました。", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    break;
                case RefreshTokenException.ERROR_API_CALL_COUNT:
                    System.Windows.Forms.MessageBox.Show("API呼び出し回数制限を超過しました。お手数ですが24時間後に改めて同期を行なって下さい。", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    break;
                case RefreshTokenException.ERROR_FILE_READ:
                    System.Windows.Forms.MessageBox.Show("ファイル読み込みができません。", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    break;
                case RefreshTokenException.ERROR_CARDS_NUMBER_OVER:
                    System.Windows.Forms.MessageBox.Show("データベースのレコード最大数（5000件）を超えてしまうので処理を中止します。", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    break;
                case RefreshTokenException.ERROR_CONTACTS_QUOTA_EXCEEDED:
                    System.Windows.Forms.MessageBox.Show("Gmail連絡先の容量制限に達しています。Gmail連絡先で削除調整をお願いします。", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    break;
                case RefreshTokenException.ERROR_INTERNET_CONNECTION_NON_RESPONSE:
                    System.Windows.Forms.MessageBox.Show("ネットワークが接続されていないか、Gmail連絡先が応答しないため接続できません。ネットワークの確認をお願いします。", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    break;
                // The OUTPUT_ codes report normal endings, so they use the Information icon and
                // their own titles instead of the title shared by the error boxes.
                case OutputCode.OUTPUT_FINISH:
                    System.Windows.Forms.MessageBox.Show("同期が完了しました。", "同期完了", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    break;
                case OutputCode.OUTPUT_NONE_EXIST:
                    System.Windows.Forms.MessageBox.Show("同期するレコードは存在しません。同期を終了します。", "同期終了", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    break;
                case OutputCode.OUTPUT_CLOSE_CONFIRM:
                    // With YesNo buttons, the caller gets back DialogResult.Yes or
                    // DialogResult.No.
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("同期を終了しますか？", "同期終了確認", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                    // Returning here skips the None return at the end, so this is the only path
                    // that passes the user's answer out.
                    return result;
                case OutputCode.ERROR_IMAGE_FILE_READ:
                    System.Windows.Forms.MessageBox.Show("画像ファイルの読み込みに失敗したため同期を終了します。\n画像ファイルを確認してください。", "同期エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    break;
                case OutputCode.ERROR_ACCESS_DENIED:
                    System.Windows.Forms.MessageBox.Show("アクセスが拒否されたため、Gmail連絡先同期を終了します。", "アクセス拒否", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    break;
                // An unknown code shows nothing and falls through to return None, so a caller
                // cannot tell it apart from a code that did show a box.
                default:
                    break;
            }
            return System.Windows.Forms.DialogResult.None;
        }
    }
}
