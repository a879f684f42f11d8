/*
 * Resizes every file directly inside a folder to a width near 800 pixels and saves each result as
 * a PNG in a ForeGC or BackGC subfolder under a base path. Main collects the file paths through
 * GetAllFiles, then hands each one to ReduceImage. ReduceImage uses ToRoundDown to truncate both
 * the scale ratio and the new dimensions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System.Drawing;


namespace ObroLor
{
    class ImageScale
    {
        public static void Main(string gcFolderPath, string imageFolderPath, int side)
        {
            ArrayList files = new ArrayList();
            // Only top-level files are listed, with no extension filter, so every file found is
            // opened as a Bitmap.
            GetAllFiles(imageFolderPath, ref files);
            foreach (string filename in files)
            {
                ReduceImage(gcFolderPath, filename, side);
            }

        }
        public void DeleteFolder(string folderPath)
        {
            Directory.Delete(folderPath, true);
        }
        /// <summary>
        /// Appends to the caller's list rather than replacing its contents.
        /// </summary>
        public static void GetAllFiles(string folder, ref ArrayList files)
        {
            string[] fileList = Directory.GetFiles(folder);
            files.AddRange(fileList);
        }
        public static void  ReduceImage(string gcFolderPath, string imagefilePath, int side)
        {
            double ratio;
            double scale = 800;

            DirectoryInfo di = null;


            string filename = Path.GetFileNameWithoutExtension(imagefilePath);
            using (var image = new Bitmap(imagefilePath))
            {

                ratio = scale / image.Width;

                // The ratio is truncated to two decimals. A width of 3000 gives 800/3000 =
                // 0.2666…, which becomes 0.26, so the output is 780 wide rather than 800.
                ratio = ToRoundDown(scale / image.Width, 2);


                // With that 0.26 ratio, a height of 2000 becomes 520. Images narrower than 800 get
                // a ratio above 1 and are enlarged.
                int newWidth = (int)ToRoundDown(image.Width * ratio, 0);
                int newHeight = (int)ToRoundDown(image.Height * ratio, 0);

                using (var newImage = new Bitmap(image, newWidth, newHeight))
                {


                    // The folder name is appended without a separator, so gcFolderPath needs a
                    // trailing one for the subfolder to sit inside it.
                    if (side == 0)
                    {
                        if (!File.Exists(gcFolderPath + "ForeGC"))
                        {
                            di = Directory.CreateDirectory(gcFolderPath + "ForeGC");
                        }
                    }
                    else if(side == 1)
                    {
                        if (!File.Exists(gcFolderPath + "ForeGC"))
                        {
                            di = Directory.CreateDirectory(gcFolderPath + "BackGC");
                        }
                    }

                    // The file is written under its original name minus the extension, encoded as
                    // PNG.
                    newImage.Save(Path.Combine(di.FullName, filename), System.Drawing.Imaging.ImageFormat.Png);
                
                }
            }
        }
        /// <summary>
        /// Truncates toward zero at iDigits decimals: 2.678 with 2 digits gives 2.67, and -2.678
        /// gives -2.67.
        /// </summary>
        public static double ToRoundDown(double dValue, int iDigits)
        {
            double dCoef = System.Math.Pow(10, iDigits);

            return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
                                System.Math.Ceiling(dValue * dCoef) / dCoef;
        }
    }
}
