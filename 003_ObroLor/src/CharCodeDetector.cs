/*
 * Guesses the text encoding of a byte buffer with two independent heuristics. GetCode is static
 * and returns a System.Text.Encoding, or null for binary data or when no scheme clearly wins. It
 * tries UTF-16, ASCII and ESC-based JIS sequences in turn, then scores Shift_JIS, EUC-JP and UTF-8
 * byte patterns. detectCharCode is an instance method that returns a CharCode value instead, using
 * its own UTF-16, JIS/ASCII and scoring passes. The two methods share no state and neither calls
 * the other.
 */
using System.Text;

namespace ObroLor
{
    class CharCodeDetector
    {
        /// <summary>
        /// バイト配列から文字コードを推測する
        /// </summary>
        /// <returns>適当と思われる文字コード。
        /// 不明なときはnull。</returns>
        /// <param name="bytes">文字コードを調べるデータ</param>
        public static System.Text.Encoding GetCode(byte[] bytes)
        {
            //ASCII、Unicode、UTF-8、Shift JIS、EUC-JPを見分ける
            //文字コード(Shift_JIS/UTF-8/EUC-JP)の性質を利用して自動判定する

            int len = bytes.Length;
            byte b1, b2, b3, b4;
            // bytes must not be null, because Length is read first. Once any control-range byte is
            // seen, error stays set, so the whole buffer is rejected with null unless the
            // zero-byte shortcut below returns first.
            bool error = false;

            //Unicodeか調べる
            //UnicodeBEは使用するUnicodeからは削除した 
            for (int i = 0; i < len; i++)
            {
                b1 = bytes[i];

                //http://msdn.microsoft.com/ja-jp/library/dd318141.aspx
                //上のサイトを参照して検出した
                if (b1 <= 0x06 || b1 == 0x7F || b1 == 0xFF)
                {
                    //バイナリファイルである
                    error = true;
                    
                    // A zero byte followed by a byte up to 0x7F returns Encoding.Unicode (UTF-16
                    // little-endian) at once, even if an earlier byte already set error. For 41 00
                    // 42 00 this fires at index 1. A zero in the last position cannot match,
                    // because no byte follows it.
                    if (b1 == 0x00 && i < len - 1 && bytes[i + 1] <= 0x7F)
                    { return System.Text.Encoding.Unicode; }
                }
            }
            if (error == true)
            { return null; }

            //ASCIIか調べる
            bool isAscii = true;
            for (int i = 0; i < len; i++)
            {
                b1 = bytes[i];
                // ESC (0x1B) is excluded from ASCII so that 7-bit buffers holding escape sequences
                // go on to the JIS check. Any byte of 0x80 or above also ends this scan.
                if (b1 == 0x1B || 0x80 <= b1)
                {
                    isAscii = false;
                    break;
                }
            }
            // An empty buffer passes both loops untouched and is reported as ASCII.
            if (isAscii == true)
            {
                return System.Text.Encoding.ASCII;
            }

            //JISか調べる
            for (int i = 0; i < len - 2; i++)
            {
                // The loop stops at len - 2 so the three-byte window never reads past the end, and
                // buffers shorter than three bytes skip this check. Every recognised ESC sequence
                // returns code page 50220. The longer sequences are tested only when enough bytes
                // remain: i < len - 3 for four bytes, i < len - 5 for six.
                b1 = bytes[i];
                b2 = bytes[i + 1];
                b3 = bytes[i + 2];

                if (b1 == 0x1B)
                {
                    if (b2 == 0x24 && b3 == 0x40)
                    {
                        return System.Text.Encoding.GetEncoding(50220);
                    }
                    else if (b2 == 0x24 && b3 == 0x42)
                    {
                        return System.Text.Encoding.GetEncoding(50220);
                    }
                    else if (b2 == 0x28)
                    {
                        if (b3 == 0x42 || b3 == 0x4A)
                        {
                            return System.Text.Encoding.GetEncoding(50220);
                        }
                    }
                    if (b2 == 0x28 && b3 == 0x49)
                    {
                        return System.Text.Encoding.GetEncoding(50220);
                    }
                    if (i < len - 3)
                    {
                        b4 = bytes[i + 3];
                        if (b2 == 0x24 && b3 == 0x28 && b4 == 0x44)
                        {
                            return System.Text.Encoding.GetEncoding(50220);
                        }
                        else if (i < len - 5 &&
                            b2 == 0x26 && b3 == 0x40 && b4 == 0x1B && bytes[i + 4] == 0x24 && bytes[i + 5] == 0x42)
                        {
                            return System.Text.Encoding.GetEncoding(50220);
                        }
                    }
                }
            }

            //JIS X 0201

            //SJISとEUC-JPのバイト数を数えた時に同じ数であることがほとんど無いことを確認して作った

            int sjis = 0;
            // Each counter adds the number of bytes covered by every pattern it matches. Each loop
            // skips past the bytes of a match, so no byte is counted twice within one scheme, but
            // the same bytes may count toward all three schemes.
            int euc = 0;
            int utf8 = 0;

            //Shift_JISを調べる
            for (int i = 0; i < len - 1; i++)
            {
                b1 = bytes[i];
                b2 = bytes[i + 1];
                // A lead byte in 0x81–0x9F or 0xE0–0xFC, followed by 0x40–0x7E or 0x80–0xFC,
                // counts as one two-byte character. Unmatched bytes are stepped over one at a
                // time.
                if (((0x81 <= b1 && b1 <= 0x9F) || (0xE0 <= b1 && b1 <= 0xFC)) &&
                    ((0x40 <= b2 && b2 <= 0x7E) || (0x80 <= b2 && b2 <= 0xFC)))
                {
                    //Shift_JISである
                    sjis += 2;
                    i++;
                }
            }
            //EUC-JPを調べる
            for (int i = 0; i < len - 1; i++)
            {
                b1 = bytes[i];
                b2 = bytes[i + 1];
                // Two bytes both in 0xA1–0xFE, or 0x8E followed by 0xA1–0xDF, add 2. The
                // three-byte 0x8F form is tried only when the two-byte test fails and a third byte
                // exists.
                if (((0xA1 <= b1 && b1 <= 0xFE) && (0xA1 <= b2 && b2 <= 0xFE)) ||
                    (b1 == 0x8E && (0xA1 <= b2 && b2 <= 0xDF)))
                {
                    //EUC-JPである
                    euc += 2;
                    i++;
                }
                else if (i < len - 2)
                {
                    b3 = bytes[i + 2];
                    if (b1 == 0x8F && (0xA1 <= b2 && b2 <= 0xFE) &&
                        (0xA1 <= b3 && b3 <= 0xFE))
                    {
                        //EUC-JPである
                        euc += 3;
                        i += 2;
                    }
                }
            }
            //UTF-8を調べる
            for (int i = 0; i < len - 1; i++)
            {
                b1 = bytes[i];
                b2 = bytes[i + 1];
                // Only two-byte and three-byte UTF-8 shapes are scored: lead 0xC0–0xDF or
                // 0xE0–0xEF with continuations in 0x80–0xBF. Four-byte forms add nothing.
                if ((0xC0 <= b1 && b1 <= 0xDF) && (0x80 <= b2 && b2 <= 0xBF))
                {
                    //UTF-8である
                    utf8 += 2;
                    i++;
                }
                else if (i < len - 2)
                {
                    b3 = bytes[i + 2];
                    if ((0xE0 <= b1 && b1 <= 0xEF) && (0x80 <= b2 && b2 <= 0xBF) &&
                        (0x80 <= b3 && b3 <= 0xBF))
                    {
                        //UTF-8である
                        utf8 += 3;
                        i += 2;
                    }
                }
            }
            //最も多く一致した文字コードを返す
            if (euc > sjis && euc > utf8)
            {
                // A scheme must strictly beat both others. For E3 81 82, the Shift_JIS loop
                // matches E3 81 (sjis = 2), EUC matches nothing (euc = 0) and UTF-8 matches all
                // three bytes (utf8 = 3), so UTF8 is returned.
                return System.Text.Encoding.GetEncoding(51932);
            }
            else if (sjis > euc && sjis > utf8)
            {
                return System.Text.Encoding.GetEncoding(932);
            }
            else if (utf8 > euc && utf8 > sjis)
            {
                return System.Text.Encoding.UTF8;
            }

            // Reached on any tie for the top score, including all three at zero.
            return null;
        }

        /// <summary>ファイルの文字コードを判別する。</summary>
        /// <param name="data">文字列のデータ。</param>
        /// <param name="datasize">データのサイズ。</param>
        /// <returns>文字コード：
        /// ｛ JIS, UTF16LE, UTF16BE, SJIS, UTF8N, EUC,
        /// ASCII, BINARY ｝の何れかを返す。</returns>
        public CharCode detectCharCode(byte[] data, int datasize)
        {
            // Only the first datasize bytes are examined, so datasize must not exceed data.Length.
            // For buffers shorter than four bytes, the missing leading bytes read as 0.
            byte b1 = datasize > 0 ? data[0] : (byte)0;
            byte b2 = datasize > 1 ? data[1] : (byte)0;
            byte b3 = datasize > 2 ? data[2] : (byte)0;
            byte b4 = datasize > 3 ? data[3] : (byte)0;
            int i;

            // A zero first byte in an even-length buffer means UTF-16 big-endian, but only if
            // every pair is 00 followed by 0x06–0x7E; any other pair makes the result BINARY. For
            // 00 41 00 42 the result is UTF16BE. An odd-length buffer starting with 00 skips both
            // UTF-16 tests and returns BINARY later, when the UTF-8 pass reads that zero.
            if (datasize > 0 && b1 == 0 && datasize % 2 == 0)
            {
                for (i = 0; i < datasize; i += 2)
                {
                    if (data[i] != 0 || data[i + 1] < 6 || data[i + 1] >= 0x7f)
                    {
                        return CharCode.BINARY;
                    }
                }
                return CharCode.UTF16BE;
            }

            // The little-endian test mirrors the big-endian one, with the zero in the second byte
            // of each pair.
            if (datasize > 0 && b2 == 0 && datasize % 2 == 0)
            {
                for (i = 0; i < datasize; i += 2)
                {
                    if (data[i] < 6 || data[i] >= 0x7f || data[i + 1] != 0)
                    {
                        return CharCode.BINARY;
                    }
                }
                return CharCode.UTF16LE;
            }

            // The scan walks bytes in 0x03–0x7E, counting each recognised ESC switch sequence in
            // jisEsc and skipping its bytes. It breaks at the first byte outside that range,
            // leaving i at that position.
            int jisEsc = 0;
            for (i = 0; i < datasize; i++)
            {
                b1 = data[i];
                if (b1 < 0x03 || 0x7f <= b1)
                {
                    break;
                }
                if (b1 == 0x1b)
                {
                    // Bytes beyond datasize read as 0 and match no sequence byte, so a truncated
                    // sequence is simply passed over.
                    b2 = i < datasize - 1 ? data[i + 1] : (byte)0;
                    b3 = i < datasize - 2 ? data[i + 2] : (byte)0;
                    b4 = i < datasize - 3 ? data[i + 3] : (byte)0;
                    if (b2 == 0x24)
                    {
                        if (b3 == 0x40 || b3 == 0x42)
                        {
                            jisEsc++;
                            i += 2;
                        }
                        else if (b3 == 0x28 && (b4 == 0x44 || b4 == 0x4F ||
                          b4 == 0x51 || b4 == 0x50))
                        {
                            jisEsc++;
                            i += 3;
                        }
                    }
                    else if (b2 == 0x26)
                    {
                        if (b3 == 0x40)
                        {
                            jisEsc++;
                            i += 2;
                        }
                    }
                    else if (b2 == 0x28)
                    {
                        if (b3 == 0x4A || b3 == 0x49 || b3 == 0x42)
                        {
                            jisEsc++;
                            i += 2;
                        }
                    }
                }
            }
            // Reaching the end means every byte was in the 7-bit range. An empty buffer also lands
            // here and gives ASCII.
            if (i == datasize)
            {
                return jisEsc > 0 ? CharCode.JIS : CharCode.ASCII;
            }

            int len;
            int utfCount = 0;
            bool isUTF8 = false;
            // len keeps the first non-7-bit offset, and the UTF-8, Shift_JIS and EUC passes all
            // start from it. This pass runs to the end even after utfCount drops to -1, because it
            // also returns BINARY for any byte below 3, 0x7F or 0xFF after len.
            for (len = i; i < datasize; )
            {
                b1 = data[i++];
                if (b1 < 3 || b1 == 0x7f || b1 == 0xff)
                {
                    return CharCode.BINARY;
                }
                // Once utfCount is -1 it stays there. Leads below 0xC2 or from 0xF5 upward are
                // invalid. Leads 0xC2–0xDF take one continuation byte, 0xE0–0xEF take two and
                // 0xF0–0xF4 take three, each in 0x80–0xBF. Continuation bytes past datasize read
                // as 0 and so fail.
                if (0x7f < b1 && utfCount >= 0)
                {
                    b2 = i < datasize ? data[i] : (byte)0;
                    if (b1 < 0xC2 || 0xf5 <= b1)
                    {
                        utfCount = -1;
                    }
                    else if (b1 < 0xE0)
                    {
                        if (0x80 <= b2 && b2 <= 0xbf)
                        {
                            // isUTF8 records whether the last scored sequence was three or four
                            // bytes long, and ASCII bytes in between do not clear it. A two-byte
                            // sequence scores 2, or only 1 right after a long sequence.
                            if (!isUTF8)
                            {
                                utfCount += 2;
                            } else
                            {
                                utfCount++;
                                isUTF8 = false;
                            }
                            i++;
                        }
                        else
                        {
                            utfCount = -1;
                        }
                    }
                    else if (b1 < 0xf0)
                    {
                        b3 = i + 1 < datasize ? data[i + 1] : (byte)0;
                        if (0x80 <= b2 && b2 <= 0xbf && 0x80 <= b3 && b3 <= 0xbf)
                        {
                            // Consecutive long sequences score extra. For E3 81 82 E3 81 84, the
                            // first sequence adds 3 and sets isUTF8, and the second adds 4, giving
                            // utfCount 7.
                            if (isUTF8)
                            {
                                utfCount += 4;
                            }
                            else {
                                utfCount += 3;
                                isUTF8 = true;
                            }
                            i += 2;
                        }
                        else {
                            utfCount = -1;
                        }
                    }
                    else
                    {
                        b3 = i + 1 < datasize ? data[i + 1] : (byte)0;
                        b4 = i + 2 < datasize ? data[i + 2] : (byte)0;
                        if (0x80 <= b2 && b2 <= 0xbf && 0x80 <= b3 && b3 <= 0xbf &&
                          0x80 <= b4 && b4 <= 0xbf)
                        {
                            if (isUTF8) {
                                utfCount += 6;
                            } else {
                                utfCount += 4;
                                isUTF8 = true;
                            }
                            i += 3;
                        }
                        else {
                            utfCount = -1;
                        }
                    }
                }
            }

            i = len;
            int sjisCount = 0;
            // The pass restarts at len and inherits isUTF8 as its starting state, so how the first
            // pair scores depends on how the UTF-8 pass ended. It stops as soon as sjisCount
            // becomes -1.
            bool isSJIS = isUTF8;
            while (sjisCount >= 0 && i < datasize)
            {
                b1 = data[i++];
                if (0x80 <= b1)
                {
                    // 0x80, 0xA0 and 0xFD–0xFF cannot start a character here. 0x81–0x9F and
                    // 0xE0–0xFC are lead bytes whose trail must be 0x40–0xFC other than 0x7F.
                    // 0xA1–0xDF are single-byte characters.
                    if (b1 == 0x80 || b1 == 0xa0 || 0xfd <= b1)
                    {
                        sjisCount = -1;
                    }
                    else if ((0x80 < b1 && b1 < 0xa0) || 0xdf < b1)
                    {
                        b2 = i < datasize ? data[i] : (byte)0;
                        if (b2 < 0x40 || b2 == 0x7f || 0xfc < b2)
                        {
                            sjisCount = -1;
                        }
                        else
                        {
                            if (isSJIS)
                            {
                                sjisCount += 2;
                            }
                            else {
                                sjisCount++;
                                isSJIS = true;
                            }
                            i++;
                        }
                    }
                    else
                    {
                        // A single-byte character right after a scored pair only clears isSJIS;
                        // otherwise it adds 1.
                        if (isSJIS)
                        {
                            isSJIS = false;
                        }
                        else
                        {
                            sjisCount++;
                        }
                    }
                }
            }

            i = len;
            int eucCount = 0;
            // The EUC pass again restarts at len, starts from the final isSJIS state, and stops at
            // the first -1.
            bool isEUC = isSJIS;
            while (eucCount >= 0 && i < datasize)
            {
                b1 = data[i++];
                if (0x80 <= b1)
                {
                    b2 = i < datasize ? data[i] : (byte)0;
                    // 0x8E takes one trail byte in 0xA1–0xDF. 0x8F takes two bytes from 0xA1, and
                    // the second is checked only when it lies within datasize. Any other high byte
                    // needs both itself and its trail to be at least 0xA1. A trail byte past the
                    // end reads as 0 and fails.
                    if (b1 == 0x8e)
                    {
                        if (b2 < 0xa1 || 0xdf < b2)
                        {
                            eucCount = -1;
                        }
                        else
                        {
                            if (!isEUC)
                            {
                                eucCount += 2;
                            } else {
                                eucCount++;
                                isEUC = false;
                            }
                            i++;
                        }
                    }
                    else if (b1 == 0x8f)
                    {
                        if (b2 < 0xa1 || (i + 1 < datasize && data[i + 1] < 0xa1))
                        {
                            eucCount = -1;
                        }
                        else
                        {
                            if (isEUC) {
                                eucCount += 3;
                            } else {
                                eucCount++;
                                isEUC = true;
                            }
                            i += 2;
                        }
                    }
                    else if (b1 < 0xa1 || b2 < 0xa1)
                    {
                        eucCount = -1;
                    }
                    else
                    {
                        if (isEUC)
                        {
                            eucCount += 2;
                        } else {
                            eucCount++;
                            isEUC = true;
                        }
                        i++;
                    }
                }
            }

            // EUC must strictly beat both other scores. Otherwise UTF8N needs a strictly higher
            // score than Shift_JIS, so a tie between them goes to SJIS. BINARY is returned here
            // only when all three scores are -1.
            if (eucCount > sjisCount && eucCount > utfCount)
            {
                return CharCode.EUC;
            }
            else if (utfCount > sjisCount)
            {
                return CharCode.UTF8N;
            }
            else if (sjisCount > -1)
            {
                return CharCode.SJIS;
            }
            else {
                return CharCode.BINARY;
            }
        }
    }
}
