using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace gb2u8{
    class Test{
        static int passed,failed;

        static void run(string name,Func<bool> test){
            Environment.CurrentDirectory=Directory.CreateDirectory(Path.Combine(Path.GetTempPath(),Path.GetRandomFileName())).FullName;
            Directory.CreateDirectory("data/tabs/sub");
            bool ok=test();
            if(ok) passed++; else failed++;
            Console.WriteLine((ok?"PASS ":"FAIL ")+name);
        }

        static int Main(){
            Timer closer=new Timer{Interval=200};
            closer.Tick+=(s,e)=>{ if(Application.OpenForms.Count>0) Application.OpenForms[0].Close(); };
            closer.Start();

            run("converts GB2312 files, leaves UTF-8 with or without BOM",()=>{
                Directory.CreateDirectory("data/map");
                string[] files={"data/tabs/a.lua","data/tabs/sub/b.lua","data/map/c.dat"};
                foreach(string file in files) File.WriteAllText(file,"剑侠"+file,Encoding.GetEncoding("GB2312"));
                File.WriteAllText("data/tabs/u.lua","已是UTF-8",Encoding.UTF8);
                byte[] utf8File=File.ReadAllBytes("data/tabs/u.lua");
                int n=0;
                return Program.convert(".\\data\\tabs","*.lua",ref n) && Program.convert(".\\data\\map","*.dat",ref n)
                    && n==3 && Program.convert(".\\data\\tabs","*.lua",ref n) && n==3 && File.ReadAllBytes("data/tabs/u.lua").SequenceEqual(utf8File)
                    && files.All(f=>File.ReadAllBytes(f).SequenceEqual(new UTF8Encoding(false).GetBytes("剑侠"+f)));
            });
            run("stops on UTF-16 or a missing folder",()=>{
                File.WriteAllText("data/tabs/w.lua","宽",Encoding.Unicode);
                byte[] before=File.ReadAllBytes("data/tabs/w.lua");
                int n=0;
                return !Program.convert(".\\data\\tabs","*.lua",ref n) && File.ReadAllBytes("data/tabs/w.lua").SequenceEqual(before)
                    && !Program.convert(".\\data\\map","*.dat",ref n);
            });

            Console.WriteLine(passed+" passed, "+failed+" failed");
            return failed==0?0:1;
        }
    }
}
