namespace SimulateDisplay.Simulate
{
    /// <summary>
    /// One entry of the record list: a field (the start of a record) or a sample. index is the
    /// position in Series.noteList.
    /// </summary>
    public class BaseNote
    {
        public int index;
        public bool isField;
    }
}
