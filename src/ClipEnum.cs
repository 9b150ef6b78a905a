/// <summary>
/// The sounds MusicManager loads; each must have a path in its constructor.
/// </summary>
public enum ClipEnum
{
    BGM_Main,
    effects_BtnClick,
    effects_BabyCryBig,
    effects_Door,
    effects_GetJYB,
    effects_Student_a,
    effects_CR_pa,
    effects_CR_LvUp,
    effects_QuestionCorrect,
    effects_QuestionError,
    effects_GetStudent,
}
