namespace SlimDX { }
