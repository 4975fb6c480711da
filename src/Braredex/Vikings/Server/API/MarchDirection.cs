namespace Braredex.Vikings.Server.API
{
    public enum MarchDirection
    {
        // On its way to the target (18): MarchDetailsInfo words OutwardAttack as MarchInfoBase words Outgoing; MarchView draws
        // Forward towards the target (a foreign march's default); MarchCancel offers the cancel item for OutgoingSupport only;
        // the sentinel's Movement/vgo read "MarchTroops"; WorldGrabButtonBlock calls its FromDestination march "outgoingMarch"
        // and shows Cancel with an Origin march; the march button counts OutAttack; the status block reads To as "attacking".
        Outgoing = 18,
        OutwardAttack = Outgoing,
        FORWARD = Outgoing,
        Forward = Outgoing,
        OutgoingSupport = Outgoing,
        Movement = Outgoing,
        vgo = Outgoing,
        FromDestination = Outgoing,
        Origin = Outgoing,
        OutAttack = Outgoing,
        To = Outgoing,
        InvadersToResources = Outgoing,
        // At the target (20): Conquer is worded as Produce; goIn makes a resource location the player's; the sentinel's back
        // reads "TroopsYeldingResources" and Recall cancels a Comeback march; Come plays "troops reached" and Back waits for
        // the battle's report; Stay shows the time left there, Camp counts in the camp button, Go is an assault party that
        // has reached; MarchCancel's OutgoingReturn reads "TillEndOfCollectingResourcesLeft" with the return (act.mrr) button.
        Produce = 20,
        Conquer = Produce,
        goIn = Produce,
        BACK = Produce,
        back = Produce,
        Back = Produce,
        Come = Produce,
        Comeback = Produce,
        Stay = Produce,
        Camp = Produce,
        Go = Produce,
        OutgoingReturn = Produce,
        // Coming home (13): InwardReturn is worded as Returning; MarchView draws Return back to the start and the speed-up
        // bar runs reversed; MarchCancel closes when its march turns IncomingSupport or Returning; the status block reads From
        // (without a march there or on its way) as "leaving"; the speed-up panel shows its two moving kinds alike.
        Returning = 13,
        InwardReturn = Returning,
        Return = Returning,
        IncomingSupport = Returning,
        From = Returning,
        WarbandToResources = Returning,
        // Kept apart: each shares a switch with the three above (a label twice is an error) or is read apart from them.
        // ToDestination: on its way as well, in MarchInfoBase's cases beside Outgoing (OutwardAttackFromOutside in MarchDetailsInfo).
        ToDestination = 19,
        OutwardAttackFromOutside = ToDestination,
        // A hero fighting invaders at the target: MarchView's Attack, MarchInfoBase's RaidBack, the speed-up panel's InvadersHome.
        RaidBack = 21,
        Attack = RaidBack,
        InvadersHome = RaidBack,
        EndDelivery = 3,
        Out = 4,
        BuildingAssault = 5,
        OutgoingReturning = 10,
        InvadersToHonorRaid = 22,
        WarbandToHonorRaid = 23,
        WorriorComebackFromAttack = 31,
        ShipmentComeback = 30,
        OutHuntingOnMonsters = 35
    }
}
