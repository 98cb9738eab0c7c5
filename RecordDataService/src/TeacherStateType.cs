namespace RecordDataService
{
    /// <summary>
    /// 教师状态类型
    /// </summary>
    public enum TeacherStateType
    {
        /// <summary>
        /// 在职
        /// </summary>
        OnTheJob,
        /// <summary>
        /// 离职
        /// </summary>
        LeaveOffice,
        /// <summary>
        /// 退休
        /// </summary>
        Retirement
    }
}
