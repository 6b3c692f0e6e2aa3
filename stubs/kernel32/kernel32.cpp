// Stand-in for Windows' kernel32 (not kernel32): LoadLibrary over dlopen. A bare name is looked up
// as dlopen does, then in each folder of PATH, as Windows looks there. Built by stubs/Stubs.csproj.
#include <dlfcn.h>
#include <cstdlib>
#include <string>

// The name comes as UTF-16 (CharSet.Unicode); dlopen takes UTF-8.
static std::string Utf8(const char16_t* s)
{
	std::string out;
	for (; *s; s++)
	{
		char32_t c = *s;
		if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
		if (c < 0x80) out += (char)c;
		else if (c < 0x800) { out += (char)(0xC0 | c >> 6); out += (char)(0x80 | (c & 0x3F)); }
		else if (c < 0x10000) { out += (char)(0xE0 | c >> 12); out += (char)(0x80 | (c >> 6 & 0x3F)); out += (char)(0x80 | (c & 0x3F)); }
		else { out += (char)(0xF0 | c >> 18); out += (char)(0x80 | (c >> 12 & 0x3F)); out += (char)(0x80 | (c >> 6 & 0x3F)); out += (char)(0x80 | (c & 0x3F)); }
	}
	return out;
}

extern "C" void* LoadLibrary(const char16_t* fileName)
{
	std::string name = Utf8(fileName);
	void* handle = dlopen(name.c_str(), RTLD_NOW);
	if (handle != nullptr || name.find('/') != std::string::npos) return handle;
	const char* path = std::getenv("PATH");
	std::string dirs = path ? path : "";
	for (size_t start = 0; handle == nullptr && start <= dirs.size();)
	{
		size_t end = dirs.find(':', start);
		if (end == std::string::npos) end = dirs.size();
		if (end > start) handle = dlopen((dirs.substr(start, end - start) + "/" + name).c_str(), RTLD_NOW);
		start = end + 1;
	}
	return handle;
}
