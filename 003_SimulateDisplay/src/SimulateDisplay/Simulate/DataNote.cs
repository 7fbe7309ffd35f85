namespace SimulateDisplay.Simulate
{
    /// <summary>
    /// 数据点: one sample and the field it belongs to.
    /// </summary>
    public class DataNote : BaseNote
    {
        public int value;
        public FieldNote field;
    }
}
