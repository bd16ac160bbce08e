// Stand-in for EZ GUI types that 001_part/src/SpriteMeshComponents.cs names: empty, only so that
// it compiles.
public class SpriteRoot { }
public class CSpriteFrame { }
public struct POINTER_INFO { }
public interface IUIObject { }
public interface IKeyFocusable { }
