/*
 * Lists the internal functions a script can call as one flat enum, from Null at the start to
 * InternalFunNumber at the end. Members carry no explicit values, so each gets the next integer in
 * declaration order starting at 0. That integer is what tells them apart when they are stored or
 * compared as numbers.
 */
using BrariTia.Var;

namespace BrariTia.ScriptRun
{
    public enum EInternalFun
    {
        /// <summary>
        /// Null is 0, which is also default(EInternalFun), so an unassigned field of this type
        /// reads as Null.
        /// </summary>
        Null, 
        /// <summary>
        /// The New, Delete and IsNull members come in Int, Double and String triples, in the same
        /// order as the scalar members of EVarType.
        /// </summary>
        NewInt,
        NewDouble,
        NewString,
        DeleteInt,
        DeleteDouble,
        DeleteString,
        IsNullInt,
        IsNullDouble,
        IsNullString,

        Session_SetInt,
        Session_SetDouble,
        Session_SetString,

        Session_SetIntArray, 
        Session_SetDoubleArray,
        Session_SetStringArray,
        Session_GetInt,  
        Session_GetDouble,
        Session_GetString,
        Session_GetIntArray, 
        Session_GetDoubleArray,
        Session_GetStringArray,
        ArrayLengthInt,
        ArrayLengthDouble,
        ArrayLengthString,
        ArraySum,
        ArrayMax,
        ArrayMin,
        ArrayLet,
        ArrayLetInt,

        STD,
        AddDate,
        Substring,
        ToStringInt,
        ToStringDouble,
        ToStringDoubleFormat,
        ToInt,
        ToDouble,
        Chr,
        Asc,
        Trim,

        FExists,
        FOpenRead,
        FClose,
        FLength,
        FSeek,
        FRead,
        FReadInt,
        FReadString,
        FReadFloat,
        GetRootPath,
        MessageBox,
        Win_Input,
        Win_ProgressBar_Show,
        Win_ProgressBar_IsBreaked,
        Win_ProgressBar_SetValue,
        CodeTable_SetStockNumber,
        CodeTable_SetStock,
        CodeTable_SetFinished,
        DayLine_SetReaded,
        DayLine_IsReaded,
        DayLine_SetStockNumber,
        DayLine_SetDayLine,
        DayLine_SetFinished,
        DayLine_GetTotleDays,

       
        Stock_GetNumber,
        Stock_IsShanghai,
        Stock_GetCode,
        Stock_GetName,
        Stock_GetNo,
        Stock_GetNoSHCode,
        SetCurrentStock,
        Result_SetStock,
        IsInBeginBlock,
        GetNowStockNo,

        /// <summary>
        /// Ref, AbsRef and RefStock each come in six variants whose suffixes follow EVarType's
        /// order from Int to StringArray.
        /// </summary>
        RefInt,
        RefDouble,
        RefString,
        RefIntArray,
        RefDoubleArray,
        RefStringArray,
        AbsRefInt,
        AbsRefDouble,
        AbsRefString,
        AbsRefIntArray,
        AbsRefDoubleArray,
        AbsRefStringArray,
        RefStockInt,
        RefStockDouble,
        RefStockString,
        RefStockIntArray,
        RefStockDoubleArray,
        RefStockStringArray,
        Open,
        High,
        Low,
        Close,
        Vol,
        OpenN,
        HighN,
        LowN,
        CloseN,
        VolN,
        Date,
        DateN,
        Up,
        Dayno,
        Count,
        MoveSum,
        MoveMax,
        MoveMin,
        MoveFindMax,
        MoveFindMin,
        MoveFind,
        MoveFindNo,
        MoveMaxHigh,
        MoveMinLow,
        MA,
        MADouble,

        RSI,
        Pic_SetCooType,
        Pic_SetCooBottomTop,
        Pic_DrawCooLine,
        Pic_DrawLine,
        Pic_DrawLineInt,
        Pic_BeginViewDayNo,
        Pic_ViewDays,
        Pic_MouseDayNo,
        Pic_ViewWidth,
        Pic_ViewHeight,
        PicText_Clear,
        PicText_Show,
        Pic_SetName,
        Pic_GetPointY,
        Pic_GetCooY,
        Pic_GetMidPointX,
        Pic_TextWidth,
        Pic_DrawText,
        Pic_DrawBox,
        Pic_DrawFillBox,
        Pic_DrawCircle,

        GP_Forecast,


        /// <summary>
        /// Because values are implicit, InternalFunNumber equals the number of members declared
        /// before it, so it works as a count only while it stays last; inserting a member anywhere
        /// above it also shifts the value of every member after the insertion.
        /// </summary>
        InternalFunNumber
    };
}
