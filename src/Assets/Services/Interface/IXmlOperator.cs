namespace Assets.Services.Interface
{
    /// <summary>
    /// The XML tables as a whole.
    /// </summary>
    public interface IXmlOperator
    {
        /// <summary>
        /// Forgets that the tables were extracted, so the next XmlWrapper.Extract(false) brings
        /// them to the working folder again.
        /// </summary>
        void ReInit();
    }
}
