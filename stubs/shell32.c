/*
 * Stand-in for the Windows shell library shell32.dll, which does not exist outside Windows.
 * Mono loads this file (libshell32.so) for [DllImport("shell32.dll")]. It takes
 * SHChangeNotify, the only call the program makes, and does nothing: there is no shell here
 * to tell that file associations changed.
 */
void SHChangeNotify(int eventId, unsigned int flags, void *item1, void *item2)
{
}
