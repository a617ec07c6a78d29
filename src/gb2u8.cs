/*
 * Rewrites GB2312 text files under two data folders as UTF-8 in place, then shows a message box
 * with the count of converted files. Main runs convert on the .lua tree and then on the .dat tree,
 * sharing one counter passed by ref. For each file, convert decides between GB2312 and UTF-8 and
 * rewrites only the GB2312 ones.
 */
using System;
using System.IO;
using System.Text;

namespace gb2u8{
    class Program{
        static public void showErrMsg(string err){
            string errReport= "转换失败:"+err;
            System.Windows.Forms.MessageBox.Show(errReport);
        }
        /// <summary>
        /// Returns false on the first unknown encoding or exception; files already rewritten stay
        /// rewritten and stay counted in nConverted.
        /// </summary>
        static public bool convert(string sourceDirectory,string extension,ref int nConverted){
            Encoding gb2312=Encoding.GetEncoding("GB2312");
            Encoding utf8=Encoding.UTF8;

            try{
                string[] filesArray=System.IO.Directory.GetFiles(sourceDirectory,extension,System.IO.SearchOption.AllDirectories);

                foreach(string file in filesArray){
                    string fileData="";
                    bool transferred=false;
                    using(StreamReader sr=new StreamReader(file,Encoding.Default)){
                        string allStr= sr.ReadToEnd();
                        // Read after ReadToEnd, when the reader has checked for a byte order mark.
                        Encoding fileEncoding=sr.CurrentEncoding;
                        byte[] fileBytes=File.ReadAllBytes(file);
                        try{
                            // A strict decoder throws on invalid UTF-8, so the file stays GB2312.
                            // Valid multibyte text decodes to fewer chars than bytes (one Chinese
                            // character in three bytes gives one char), so it counts as UTF-8.
                            // Pure ASCII gives equal lengths and is still rewritten.
                            if(fileEncoding==gb2312 && new UTF8Encoding(false,true).GetString(fileBytes).Length<fileBytes.Length){
                                fileEncoding=utf8;
                            }
                        }catch(DecoderFallbackException){
                        }

                        if(fileEncoding==gb2312){
                            transferred=true;
                            fileData=utf8.GetString(Encoding.Convert(gb2312,utf8,gb2312.GetBytes(allStr)));
                            nConverted+=1;
                        }else if(fileEncoding!=utf8){
                            string errout="unknow encoding: "+fileEncoding+" filename: "+file;
                            showErrMsg(errout);
                            return false;
                        }
                    }

                    // Writing waits until the using block has closed the reader on this file.
                    if(transferred){
                        File.WriteAllText(file,fileData);
                    }
                }
            }catch(Exception e){
                showErrMsg(e.Message);
                return false;
            }

            return true;
        }
        static void Main(string[] args){
            try{
                int nConverted=0;
                // Because of &&, the map folder is skipped when the tabs folder fails.
                if(convert(".\\data\\tabs","*.lua",ref nConverted)
                    && convert(".\\data\\map","*.dat",ref nConverted))
                {
                   string str="转换成功: 转换文件数："+nConverted.ToString();
                   System.Windows.Forms.MessageBox.Show(str);
                }else{
                   System.Windows.Forms.MessageBox.Show("转换失败: 转换文件数："+nConverted.ToString());
                }

            }catch(System.UnauthorizedAccessException e){
                showErrMsg(e.Message);
            }catch(PathTooLongException e){
                showErrMsg(e.Message);
            }
                              
        }
    }
}
