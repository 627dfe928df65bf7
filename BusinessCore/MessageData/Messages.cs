namespace TELTATRA.BusinessCore.Messages
{
    // Holds the namespace that 002's ConnectionEdit imports; nothing in it is called.
    internal static class NamespaceHolder
    {
    }
}
