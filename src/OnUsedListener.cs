public interface OnUsedListener 
{
    /// <summary>
    /// A listener implements this single parameterless callback for when something is used.
    /// </summary>
    void OnUsed();
}
