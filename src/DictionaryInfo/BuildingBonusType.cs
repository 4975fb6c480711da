namespace DictionaryInfo
{
    public enum BuildingBonusType
    {
        /// <summary>
        /// Неопределено
        /// </summary>
        Unknown,
        /// <summary>
        /// Опыт
        /// </summary>
        Xp,
        /// <summary>
        /// Рейтинг
        /// </summary>
        Power, 
        /// <summary>
        /// Скорость исследований
        /// </summary>
        ResearchSpeed,
        /// <summary>
        /// Максимальное число юнитов в одной атаке
        /// </summary>
        UnitsInMarch,
        /// <summary>
        /// Количество одновременных ходов
        /// </summary>
        MarchesNumber,
        /// <summary>
        /// Лимиты числа юнитов в одном подкреплении
        /// </summary>
        MaxNumberOfReinforcements,
        /// <summary>
        /// Показывает больше информации о нападении
        /// </summary>
        GiveMoreInfoAboutAttack,
        /// <summary>
        /// Радар показывает верное направление
        /// </summary>
        IncreasedRadarRange,
        /// <summary>
        /// Процент защиты от грабежа
        /// </summary>
        ProtectFromResourcesRobbery,
        /// <summary>
        /// Дельта размера хранилищ дерева
        /// </summary>
        ResourceCapacityWood,
        /// <summary>
        /// Дельта размера хранилищ камня
        /// </summary>
        ResourceCapacityStone,
        /// <summary>
        /// Дельта размера хранилищ железа
        /// </summary>
        ResourceCapacityMetal,
        /// <summary>
        /// Дельта размера хранилищ еды
        /// </summary>
        ResourceCapacityFood,
        /// <summary>
        /// Дельта размера хранилищ серебра
        /// </summary>
        ResourceCapacitySilver,
        /// <summary>
        /// Увеличивает общую защиту исходной защиты города
        /// </summary>
        DefenceCityBonus,
        /// <summary>
        /// Скорость крафта предметов
        /// </summary>
        CraftSpeed,
        /// <summary>
        /// Количество юнитов в маленькой помощи по ресурсам
        /// </summary>
        MaxSizeOfResourcesHelp,
        /// <summary>
        /// Процент уменьшения комиссии в торговой площадке
        /// </summary>
        DecreaseOfMarketFee,
        /// <summary>
        /// Процент ускорения марша
        /// </summary>
        MarchSpeedup,
        /// <summary>
        /// Количество юнитов единовременного обучения
        /// </summary>
        NumberOfUnitsInTraining,
        /// <summary>
        /// Количество единиц производства в час (еда)
        /// </summary>
        FoodProductionHour,
        /// <summary>
        /// Вместимость (еда)
        /// </summary>
        FoodCapacity,
        /// <summary>
        /// Количество единиц производства в час (дерево)
        /// </summary>
        WoodProductionHour,
        /// <summary>
        /// Вместимость (дерево)
        /// </summary>
        WoodCapacity,
        /// <summary>
        /// Количество единиц производства в час (камень)
        /// </summary>
        StoneProductionHour,
        /// <summary>
        /// Вместимость (камень)
        /// </summary>
        StoneCapacity,
        /// <summary>
        /// Количество единиц производства в час (железо)
        /// </summary>
        MetalProductionHour,
        /// <summary>
        /// Вместимость (железо)
        /// </summary>
        MetalCapacity,
        /// <summary>
        /// Количество единиц производства в час (серебро)
        /// </summary>
        SilverProductionHour,
        /// <summary>
        /// Вместимость (серебро)
        /// </summary>
        SilverCapacity,
        /// <summary>
        /// Процент ускорения обучения юнитов
        /// </summary>
        UnitsTrainingSpeedUp,
        /// <summary>
        /// Бонус прироста опыта для героя
        /// </summary>
        HeroXpGainBonus,
        /// <summary>
        /// Начисление рейтинга для героя
        /// </summary>
        HeroPoints,
        /// <summary>
        /// Рейтинг, полученный с босса
        /// </summary>
        HeroMonsterPoints,
        /// <summary>
        /// Вместимость лазарета
        /// </summary>
        HospitalCapacity,
        /// <summary>
        /// Числоюнитов в штурме
        /// </summary>
        AssaultMaxUnits,
        /// <summary>
        /// Вещь, надетая на героя.
        /// </summary>
        Item,
        /// <summary>
        /// Максимальное качество ювелирки
        /// </summary>
        JewelryMaxQuality,
        /// <summary>
        /// Скорость синтеза рун в ювелирном доме
        /// </summary>
        JewelryGemFusingSpeed,
        /// <summary>
        /// Возможность синтеза рун в ювелирном доме
        /// </summary>
        JewelryRunesInlay,
    }
}
