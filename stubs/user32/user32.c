/* Stand-in for user32.dll under Mono: only LockWindowUpdate, which Quail calls around each selection.
   Mono's X11 windows have no update lock, so it does nothing and reports success. */
int LockWindowUpdate(void *hWndLock) { return 1; }
