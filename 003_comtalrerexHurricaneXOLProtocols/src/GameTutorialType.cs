/*
 * Numbers the tutorial topics from 0 to 25. The CT_ entries form one block, from CT_Start at 10 to
 * CT_End at 25, so a range check on that block can use those two bounds.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public enum GameTutorialType
    {
        BasicControl = 0,
        CombatScores = 1,
        HeatLevel = 2,
        BreakGuard = 3,
        DragonPower = 4,
        MoveTech = 5,
        AttacTech = 6,
        CounterAttack = 7,
        SkillList = 8,
        Emblem = 9,
        CT_Start = 10,
        CT_SnapAttack = 11,
        CT_SnapProperty = 12,
        CT_BasicAttack = 13,
        CT_ComboMoves = 14,
        CT_SuperAttack = 15,
        CT_Dash = 16,
        CT_AirDash = 17,
        CT_AirSnap = 18,
        CT_SpringJump = 19,
        CT_CounterAttack = 20,
        CT_JumpAttack = 21,
        CT_ProjectileCounter = 22,
        CT_ExplosiveObj = 23,
        CT_Basic = 24,
        CT_End = 25
    }
}
