MCS = mcs -sdk:4.8 -r:System.Windows.Forms.dll
RUN = LANG=zh_CN.GB2312 MONO_IOMAP=all xvfb-run -a mono

gb2u8.exe: src/gb2u8.cs
	$(MCS) -target:winexe -out:$@ $^

test: src/gb2u8.cs tests/gb2u8Test.cs
	$(MCS) -main:gb2u8.Test -out:gb2u8Test.exe $^
	$(RUN) gb2u8Test.exe

.PHONY: test
