/*
 * Downloads one HTTP resource into memory and writes it to disk under the last segment of its
 * address. The read loop copies up to 1 KB at a time into a MemoryStream and counts the bytes in
 * offset. The file is written only when that count equals the server's reported length, or when no
 * length was reported. A failure while requesting or reading returns silently, and no file is
 * created.
 */
using System;
using System.IO;
using System.Net;

namespace UI.Lib
{
    /// <summary>
    /// 提供下载文件的功能
    /// </summary> 
    public class DownFile
    {
        /// <summary>
        /// 调用方法
        /// </summary>
        /// <param name="downloadAddress">下载地址</param>
        /// <param name="targetFilePath">目标路径</param>
        public void Go(String downloadAddress, String targetFilePath)
        {
            // Stays null until GetResponse succeeds, so the early return in the catch is the only
            // way past this block without a response.
            HttpWebResponse response = null;
            try
            {
                WebRequest webRequest = WebRequest.Create(downloadAddress);
                response = (HttpWebResponse)webRequest.GetResponse();
            }
            catch (Exception)
            {
                return;
            }

           

            Stream stream = response.GetResponseStream();
            // ContentLength is -1 when the server gives no length; the cap in the loop and the
            // final length check are then both skipped.
            long contentLength = response.ContentLength;
            MemoryStream buffer = new MemoryStream();
            Byte[] block = new Byte[1024];

            long offset = 0; // 已读取的字节数

            int readSum, onceRead = 1024; //每次最多读取1KB

            // 循环读取所有数据，
            // 直到读取完毕 读取每次读取的数据并保存到缓冲区fileBytes中

            int readCount = 0;
            try
            {
                do
                {
                    readSum = onceRead;

                    // 能读多少是多少,够填多少是多少
                    if (contentLength >= 0 && contentLength - offset < readSum)//如果剩余长度不足1024（条件分支语句）
                        readSum = (int)(contentLength - offset);
                    // 从数据流对象中得到0-1024的块的字节个数，并且不断叠加字节长度
                    readCount = stream.Read(block, 0, readSum); 
                    buffer.Write(block, 0, readCount);
                    offset += readCount;
                }
                while (readCount > 0);

                stream.Close();
                response.Close();
            }
            catch (Exception)
            {
                response.Close();
                return;
            }

            // 校验fileBytes 的长度，如果对，则将其写入磁盘
            if (contentLength < 0 || offset == contentLength)
            {
                Byte[] fileBytes = buffer.ToArray();
                // Everything after the last '/' becomes the file name, so an address ending in
                // "/files/b.zip" is saved as "b.zip".
                String fileName = downloadAddress.Substring(downloadAddress.LastIndexOf("/")+1);
                // FileMode.Create replaces any existing file of that name; the directory and name
                // are joined with a backslash.
                using (FileStream fileStream = new FileStream(targetFilePath + "\\" + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))//打开\创建
                {
                    fileStream.Write(fileBytes, 0, fileBytes.Length);//写
                }
            }
        }
    }
}
