/*
 * Static tables of mission dialog subtitles and voice clip paths, indexed by zero-based mission
 * and dialog numbers, with the branch chosen by StaticData.RUL. PlayDialog looks up both tables
 * for the same pair. The texts and their durations go to DialogViewer.ManualShow, and the clips go
 * to PlayDialogAudio. PlayDialogAudio schedules each clip on TimerController at a running sum of
 * clip times and queues the callback after the last one. Text and sound therefore run on separate
 * timelines, and the callback follows the clip times, not the subtitle durations.
 */
using System;
using UnityEngine;

public class QuestDialogs : MonoBehaviour {

    /// <summary>
    /// These pieces are joined by AudioPath in this order: root, language folder, then the mission,
    /// dialog and subtitle tags, each followed by a one-based number.
    /// </summary>
    static string soundsRoot = "Missions/MissionSounds";
    /// <summary>
    /// A property, so the folder is chosen from StaticData.RUL on every call rather than fixed when
    /// the class loads.
    /// </summary>
    static string languageFolder { get { return StaticData.RUL ? russianFolder : englishFolder; } }
    static string englishFolder = "/ENG";
    static string russianFolder = "/RUS";

    static string missionTag = "_M";
    static string dialogTag = "_D";
    static string subtitleTag = "_S";

    /// <summary>
    /// The number of dialogs in missions 0, 1 and 2. Each equals the number of cases in that
    /// mission's switch in both lookups, so valid dialog indexes run 0–10, 0–10 and 0–21.
    /// </summary>
    public static int[] DialogsInMission = new int[] { 11, 11, 22 };
    public int Mission;
    public int Dialog;
    public int Subtitle;

    /// <summary>
    /// Converts zero-based indexes to one-based numbers. With RUL false, (0, 2, 1) gives
    /// Missions/MissionSounds/ENG_M1_D3_S2; each sum is parenthesised, so it is added before being
    /// joined as text.
    /// </summary>
    static string AudioPath(int mission, int dialog, int subtitle) {
        return soundsRoot + languageFolder + missionTag + (1 + mission) + dialogTag + (1 + dialog) + subtitleTag + (1 + subtitle); }

    /// <summary>
    /// Builds a new array on every call, one RecordDialog per subtitle line with its display time.
    /// A mission outside 0–2, or a dialog with no case, falls through to the final null.
    /// </summary>
    public static DialogViewer.RecordDialog[] GetDialog(int mission, int dialog) {
        // RUL selects this first table, and the else branch holds the second. GetDialogAudio makes
        // the same choice between RUS and ENG clip paths.
        if (StaticData.RUL) {
            switch (mission) {
                // Mission 0 has cases 0 to 10, eleven in all, as DialogsInMission[0] states;
                // GetDialogAudio has the same case numbers for it.
                case 0:
                    switch (dialog) {
                        // A single record with time 2.4. The audio case for (0, 0) is also one
                        // clip, so both timelines start together and run independently.
                        case 0:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Какого черта?! Кто поднял тревогу?!", 2.4f) };
                        case 1:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Джейк: А я тебе говорил, что эти глушилки паленые, да и тип этот мутный!", 3.5f) };
                        // Two records, so ManualShow receives the times 2.9 and 3.3, 6.2 in all.
                        // The audio case for (0, 2) holds one clip, so the callback waits on that
                        // clip's time, not on 6.2.
                        case 2:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Давай сваливать! Больше мы собрать не успеем!", 2.9f),
                            new DialogViewer.RecordDialog("Зэд: Внизу на парковке стоит машина, на ней мы сможем выбраться!", 3.3f) };
                        case 3:
                            // Time 1, the shortest in this mission. It is still a one-element
                            // array, so callers read records the same way for every case.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Беги за мной!", 1f) };
                        case 4:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Осторожно! Они за углом!", 1.8f) };
                        case 5:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Копы! Пригнись!", 1.5f) };
                        case 6:
                            // The time 4.022 keeps three decimals, as many later entries do, and
                            // it is passed to DialogViewer unchanged.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: эээээээээ зараза! Прорывайся к пикапу, я догоню", 4.022f) };
                        case 7:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Я поведу, запрыгивай в кузов, будешь нас прикрывать", 3.4f) };
                        case 8:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Стреляй, стреляй по ним!", 1.611f) };
                        case 9:
                            // Two records with times 1.8 and 5.804, 7.604 together, while the
                            // matching audio case is a single clip.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Джейк: Получай, сволочь!", 1.8f),
                            new DialogViewer.RecordDialog("Джейк: ЮХУУУ! Как круто они разлетаются! Всегда мечтал взорвать тачку!", 5.804f) };
                        case 10:
                            // The last case of mission 0. A dialog index of 11 or more leaves this
                            // inner switch through the break below.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Я пойду подлечусь, а ты пока отвези эту машину в порт, о ней там позаботятся", 4.5f) };
                    }
                    // The break leaves the outer switch as well, so an unknown dialog ends at the
                    // method's null return rather than in another mission's cases.
                    break;
                // Mission 1, again eleven cases numbered 0 to 10.
                case 1:
                    switch (dialog) {
                        // Two records, 2.736 and 1.456 (4.192 in total). Here the audio case also
                        // has two clips, one per record.
                        case 0:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Есть разговор, срочно приезжай ко мне!", 2.736f),
                            new DialogViewer.RecordDialog("Джейк: Хорошо! Выезжаю!", 1.456f) };
                        case 1:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Я выяснил, где тот тип, поехали сначала за стволами, а потом к нему.", 3.774f) };
                        case 2:
                            // Two records, 3.98 then 3.506, 7.486 in all. The RUS audio case pairs
                            // them with two clips, the first built with an extra float argument.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Джейк: Эй, Томми! Дружище, есть разговор!", 3.98f),
                            new DialogViewer.RecordDialog("Томми: Нет, нет нет, это не я! Я не виноват!", 3.506f) };
                        case 3:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Запрыгивай в машину, его нельзя упустить!", 2.403f) };
                        case 4:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Гони, гони,гони! Щас уйдет, поднажми!", 2.503f) };
                        case 5:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Томми: Щас мы поговорим засранцы!", 2.082f) };
                        // Five records whose times add up to 23.302 (5.551 + 1.825 + 7.301 + 3.641
                        // + 4.984). The RUS audio case lists five clips, the D7 files S1 to S5.
                        case 6:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Томми: Нет, нет, пожалуйста, не убивайте, это не я! Вас заказали!", 5.551f),
                            new DialogViewer.RecordDialog("Джейк: ЧЁ?! КТО?!", 1.825f),
                            new DialogViewer.RecordDialog("Томми: Нет! Нет! Не могу! Вы его не знаете! Он… он нет, не скажу! Он грохнет меня!", 7.301f),
                            new DialogViewer.RecordDialog("Зэд: Считаю до трех и выношу тебе мозги! РАЗ…", 3.641f),
                            new DialogViewer.RecordDialog("Томми: Ладно…лллладно! Это Мистер Мартинас! Он владеет частью этого города!", 4.984f) };
                        case 7:
                            // One record at 1.85. Its audio is the D7_S6 file, which continues the
                            // numbering of the case before it.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: ДВА, ТРИ", 1.85f) };
                        // Two records, 2.107 and 1.952 (4.059 together), matched by the two clips
                        // D7_S7 and D7_S8.
                        case 8:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Джейк: Какого черта?!", 2.107f),
                            new DialogViewer.RecordDialog("Зэд: Я же сказал, что досчитаю до трех…", 1.952f) };
                        // Two records, 4.866 and 2.6 (7.466), while the audio case holds one clip.
                        case 9:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Эй, а я про него что-то слышал! У него свой завод и магазин техники.", 4.866f),
                            new DialogViewer.RecordDialog("Зэд: Он действительно владеет частью города!", 2.6f) };
                        // The last mission 1 case, a single record at 3.784. Its audio file is D9,
                        // although dialog index 10 plus one would be 11.
                        case 10:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Можешь забрать его тачку. Она ему точно уже не понадобится.", 3.784f) };
                    }
                    break;
                // Mission 2 has the most cases, 0 to 21, matching DialogsInMission[2] = 22.
                case 2:
                    switch (dialog) {
                        case 0:
                            // One record at 5.828, the longest time given to any single-record
                            // case in this table.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Чувак, ты же хочешь отомстить этому Мистеру Мартинасу? Прыгай в тачку и езжай ко мне", 5.828f) };
                        case 1:
                            // Thirteen records, the longest case in the table, with times adding
                            // up to 45.704. The audio case for (2, 1) holds seven clips, so
                            // subtitles and sounds differ in count and each keeps its own
                            // schedule.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Поехали в магазин одежды", 1.548f),
                            new DialogViewer.RecordDialog("Джейк: Че, решил себе платье прикупить?", 2.248f),
                            new DialogViewer.RecordDialog("*Ржач*", 1.3f),
                            new DialogViewer.RecordDialog("Зэд: Короче, теперь серьезно. Этот Мартинас мужик крутой,", 3.715f),
                            new DialogViewer.RecordDialog("Зэд: и этому делу надо подходить с умом, а не как с этими глушилками в банке.", 3.8f),
                            new DialogViewer.RecordDialog("Зэд: Едем мы не за платьями, а за масками, чтобы рожи прикрыть.", 3.3f),
                            new DialogViewer.RecordDialog("Зэд: Чувак с района, который на него работает и тоже недолюбливает, слил мне информацию, что Мартинас", 5.5f),
                            new DialogViewer.RecordDialog("Зэд: отправляет свои деньги в инкассаторских машинах сегодня в банк. Их-то мы и заберем.", 5.5f),
                            new DialogViewer.RecordDialog("Джейк: Эмммм… Ты хочешь сказать, что они так просто возьмут и отдадут нам деньги?", 4.36f),
                            new DialogViewer.RecordDialog("Джейк: И вообще, сколько машин, сколько бабла?", 3f),
                            new DialogViewer.RecordDialog("Зэд: Бабла дофига, но придется поделиться с тем, кто нам слил инфу", 3.8f),
                            new DialogViewer.RecordDialog("Зэд: и с тем, кто их задержит на светофоре и последний попросил за это немало!", 4.1f),
                            new DialogViewer.RecordDialog("Зэд: Наша цель не бабло, а месть… ну и бабло!", 3.533f) };
                        case 2:
                            // Four records, 1.751 + 1.125 + 1.557 + 0.888 = 5.321, paired with
                            // four clips in the audio case.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Лучше-то ничего не нашел?!", 1.751f),
                            new DialogViewer.RecordDialog("Джейк: Да нормальные маски", 1.125f),
                            new DialogViewer.RecordDialog("Зэд: А давай поменяемся?", 1.557f),
                            new DialogViewer.RecordDialog("Джейк: Погнали уже!", 0.888f) };
                        case 3:
                            // Two records, 2.19 and 3.5 (5.69), against a single clip.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Надо перекрыть дорогу, чтобы они не смогли проехать.", 2.19f),
                            new DialogViewer.RecordDialog("Зэд: Рады они нам точно не будут, так что, когда начнут стрелять, не мешкай!", 3.5f) };
                        case 4:
                            // One record at 3.5, while the audio case for (2, 4) lists three
                            // clips; ManualShow still receives one text.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Вали их! Еще один за грузовиком! Перезарядка!", 3.5f) };
                        case 5:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Запрыгивай в грузовик, встретимся в порту!", 2.866f) };
                        case 6:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Загоняй в соседний!", 1.847f) };
                        case 7:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Теперь их надо погрузить на баржу! Залезай в кран!", 3.296f) };
                        case 8:
                            // Two records, 5.37 and 2 (7.37), against one D9 clip.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Круто! Мы разорили одну из его территорий, но главное, нельзя останавливаться!", 5.37f),
                            new DialogViewer.RecordDialog("Зэд: Надо довести это дело до конца!", 2f) };
                        case 9:
                            // Two records, 4.574 and 3.9 (8.474), against one D10 clip.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Чувак! Езжай в оружейный магазин за дробовиком и быстро дуй ко мне!", 4.574f),
                            new DialogViewer.RecordDialog("Зэд: Сейчас идеальное время, чтобы нанести Мартинасу еще один удар!", 3.9f) };
                        case 10:
                            // Two records, 5.918 and 2.07 (7.988), matched by the two D11 clips.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Вот его магазин! Давай там все разнесем! Этот чувак будет вне себя когда узнает об этом!", 5.918f),
                            new DialogViewer.RecordDialog("Зэд: Вперед! Разнесём тут все! ", 2.07f) };
                        case 11:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Джейк: О ДА! *Злобный смех* Как круто оно разлетается!", 3.488f) };
                        case 12:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Отлично! Сваливаем, а то щас копы набегут!", 2.989f) };
                        case 13:
                            // Two records, 3.852 and 3.577 (7.429), matched by the two D14 clips.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Коп: Ни с места! Бросьте оружие и поднимите руки!", 3.852f),
                            new DialogViewer.RecordDialog("Зэд: Валим Валим Валим!!!! В машину, иначе нас тут грохнут!", 3.577f) };
                        case 14:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Скорее, валим отсюда! Я знаю одно место, гони в мастерскую!", 3.914f) };
                        case 15:
                            // Three records, 1.984 + 2.229 + 5.481 = 9.694, matched by three D16
                            // clips.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Джейк: Воу! Это было круто", 1.984f),
                            new DialogViewer.RecordDialog("Зэд: Я уже палец натёр об курок", 2.229f),
                            new DialogViewer.RecordDialog("Зэд: Отвези меня домой. Мне нужно подготовиться к последней части нашего плана, чтобы добить Мартинаса.", 5.481f) };
                        case 16:
                            // Two records, 2.406 and 4 (6.406), against one D17 clip.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Алё! Ты готов поджарить Мартинаса?", 2.406f),
                            new DialogViewer.RecordDialog("Зэд: Тогда гони в оружейный магазин за винтовкой, а потом ко мне.", 4f) };
                        case 17:
                            // Six records totalling 18.109 against three D18 clips, so the
                            // subtitles outlast nothing in particular; each side simply runs to
                            // its own end.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Я придумал как пробраться на территорию завода Мартинаса.", 3.028f),
                            new DialogViewer.RecordDialog("Зэд: Перехватываем один из грузовиков его фирмы, переодеваемся в форму", 3.5f),
                            new DialogViewer.RecordDialog("Зэд: его работников, а им вежливо предлагаем прокатиться связанными в кузове", 4.9f),
                            new DialogViewer.RecordDialog("Джейк: Ты бомбу достал?", 1.517f),
                            new DialogViewer.RecordDialog("Зэд: Да, правда она рванёт по таймеру", 2.164f),
                            new DialogViewer.RecordDialog("Зэд: и у нас будет мало времени на то, чтобы убраться оттуда", 3f) };
                        case 18:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Забирайся на крышу того здания и прикрой меня!", 3.152f) };
                        case 19:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Джейк, ты меня видишь?", 1.566f) };
                        case 20:
                            // Two records, 0.933 and 4.138 (5.071), matched by two D21 clips.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Джейк: Да, вижу", 0.933f),
                            new DialogViewer.RecordDialog("Зэд: Смотри, там пара охранников мешают мне пройти. Сними их!", 4.138f) };
                        case 21:
                            // The last case of the first table, index 21. Mission indexes above 2
                            // match no case and reach the null return.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("Зэд: Чёрт! Джейк, сними скорее охрану! Тут через пару минут всё рванёт!", 4.289f) };
                    }
                    break;
            }
        } else {
            // The second table, used whenever StaticData.RUL is false. It has the same missions
            // and case numbers as the first, so DialogsInMission holds for both.
            switch (mission) {
                case 0:
                    switch (dialog) {
                        case 0:
                            // One record at 2.427. When RUL is false, the audio for this pair
                            // comes from the ENG folder.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德:怎么回事!谁拉响了警报?", 2.427f) };
                        case 1:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("杰克:我知道消声器是假的，这个家伙很狡猾!", 3.95f) };
                        case 2:
                            // Two records, 2.6 and 2.8 (5.4 in all), while the ENG audio case has
                            // one clip.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德:我们离开这里吧!我们没时间了。", 2.6f),
                                                                new DialogViewer.RecordDialog("泽德:停车场有辆车，我们可以用它来离开。", 2.8f) };
                        case 3:
                            // Time 0.8, below the 1 used for the same case in the first table;
                            // each table carries its own timings.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 跟我来!", 0.8f) };
                        case 4:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 小心!他们就在拐角处。", 2.071f) };
                        case 5:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 警察!趴下!", 1.499f) };
                        case 6:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 哦,该死的!冲进小卡车!我在你后面", 4.2f) };
                        case 7:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 我开车送你去，你掩护我们our backs", 3.9f) };
                        case 8:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 开枪!射他们!", 1.295f) };
                        case 9:
                            // Two records, 4.374 and 1.5 (5.874), against one ENG clip.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("杰克: 拿着这个,混蛋!好啊! !他们太酷了!cool!", 4.374f),
                                                                new DialogViewer.RecordDialog("杰克: 我一直梦想炸毁一辆汽车。", 1.5f) };
                        case 10:
                            // One record at 5.767, the last case of mission 0 in this table.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 你把车开到港口的时候，我去看病，他们负责。", 5.767f) };
                    }
                    break;
                case 1:
                    switch (dialog) {
                        case 0:
                            // Two records, 1.601 and 2.071 (3.672), with two ENG clips.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 我有个骨头随你挑选。", 1.601f),
                                                                new DialogViewer.RecordDialog("杰克: 好的, 我在路上！", 2.071f) };
                        case 1:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 我发现那个人，让我们带枪去找他。", 3.246f) };
                        case 2:
                            // Two records, 3.901 and 2.791 (6.692). Both ENG clips for this case
                            // use the two-argument form.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("杰克: 嘿,汤米!伙计,我们有骨头随你挑选!", 3.901f),
                                                                new DialogViewer.RecordDialog("汤米: 不不不。 这不是我。 不是我的错！", 2.791f) };
                        case 3:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 跳上!我们不能错过他。", 1.735f) };
                        case 4:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 去吧!去吧!去吧!他会宰了我的!开车!", 3.935f) };
                        case 5:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("汤米: 我们要谈谈，混蛋!", 2.544f) };
                        case 6:
                            // Five records summing to 24.014, paired with the five ENG D7 clips S1
                            // to S5.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("汤米: 不,不,求求你,别杀我!这不是我!他们跟你签了合同!", 5.662f),
                                                                new DialogViewer.RecordDialog("杰克: 什么?是谁?", 1.805f),
                                                                new DialogViewer.RecordDialog("汤米: 不!不!我不能!你不认识他!他的……他的……不。我不说。他打我", 6.665f),
                                                                new DialogViewer.RecordDialog("泽德: 你有三秒的考虑时间!一……", 4.115f),
                                                                new DialogViewer.RecordDialog("汤米: 好吧。好吧……是玛蒂娜先生。他控制了这个城市的一部分", 5.767f) };
                        case 7:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 二....三", 1.233f) };
                        case 8:
                            // Two records, 2.235 and 0.912 (3.147). The escaped quotes in the
                            // second text are ordinary C# escapes and reach DialogViewer as quote
                            // marks.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("杰克: 他在哪?", 2.235f),
                                                                new DialogViewer.RecordDialog("泽德: 我说\"三\"...", 0.912f) };
                        case 9:
                            // Two records, 4.394 and 2.5 (6.894), against one ENG clip.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 嘿，我听说过他。 他拥有一家工厂和一家五金店。", 4.394f),
                                                                new DialogViewer.RecordDialog("泽德: 他真的控制着城市的一部分。", 2.5f) };
                        case 10:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 你可以拿走他的轮子。他不再需要它了。", 2.978f) };
                    }
                    break;
                case 2:
                    switch (dialog) {
                        case 0:
                            // One record at 5.324, the first case of mission 2 in this table.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 伙计，要不要来点马丁纳斯先生?上车到这儿来", 5.324f) };
                        case 1:
                            // Thirteen records totalling 48.375, against seven ENG clips for the
                            // same pair.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 开车去服装店。", 1.325f),
                                                                new DialogViewer.RecordDialog("杰克: 什么，你想买条裙子吗?", 2.34f),
                                                                new DialogViewer.RecordDialog("不", 1.3f),
                                                                new DialogViewer.RecordDialog("泽德: 说真的，马蒂纳是个硬汉。", 2.523f),
                                                                new DialogViewer.RecordDialog("泽德: 我们应该专业地开始工作，而不是像银行里的沉默者那样。", 4f),
                                                                new DialogViewer.RecordDialog("泽德: 我们不是去买衣服，而是去买面具，去盖住贝壳。", 4.4f),
                                                                new DialogViewer.RecordDialog("泽德: 那个和他一起工作但又不喜欢他的家伙给我提供了信息", 5.4f),
                                                                new DialogViewer.RecordDialog("泽德: 那个马提尼今天把他的钱装进了收藏家的车里送到了银行。我们会抓住他们。", 6f),
                                                                new DialogViewer.RecordDialog("杰克: 哼……你是说他们会给我们钱?", 4.2f),
                                                                new DialogViewer.RecordDialog("杰克: 一般来说，多少辆车，多少现金?", 2.919f),
                                                                new DialogViewer.RecordDialog("泽德: 有很多现金，但是我们必须和提供信息的人分享", 4.768f),
                                                                new DialogViewer.RecordDialog("泽德: 还有那些在红绿灯前扣留汽车的人，他们要了很多钱!", 5f),
                                                                new DialogViewer.RecordDialog("泽德: 我们的目标不是赚钱，而是复仇……", 4.2f) };
                        case 2:
                            // Four records, 1.556 + 0.99 + 1.005 + 0.837 = 4.388, with four clips.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 没有发现更好的面具吗?", 1.556f),
                                                                new DialogViewer.RecordDialog("杰克: 正常的面具", 0.99f),
                                                                new DialogViewer.RecordDialog("泽德: 我们限制换吗?", 1.005f),
                                                                new DialogViewer.RecordDialog("杰克: 当然!", 0.837f) };
                        case 3:
                            // Two records, 3.058 and 3.8 (6.858), against one clip.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 我们要堵住路不让他们过去。", 3.058f),
                                                                new DialogViewer.RecordDialog("泽德: 他们见到我们会不高兴的。当他们开始射击时，准备好!", 3.8f) };
                        case 4:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 射击!其中一个在卡车后面!重新装弹!", 2.72f) };
                        case 5:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 上车吧，我们在港口见面!", 2.346f) };
                        case 6:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 把它开到下一个地方!", 1.762f) };
                        case 7:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 现在你应该把它装到驳船上!上吊车!", 3.423f) };
                        case 8:
                            // One record at 5.688, where the first table has two for this case.
                            // ManualShow copes because PlayDialog sizes its arrays from
                            // records.Length.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 哦,太酷了!我们毁了他的一个领地，但我们不能停下来!我们必须完成任务!", 5.688f) };
                        case 9:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 老兄!去武器商店买把猎枪，快点回来!", 3.673f),
                                                                new DialogViewer.RecordDialog("泽德: 现在是再次去会会马提尼的最佳时机!", 3f) };
                        case 10:
                            // Two records, 4.729 and 2.621 (7.35), with two D11 clips.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 他的商店。让我们破坏它!这家伙知道了一定会气疯的!", 4.729f),
                                                                new DialogViewer.RecordDialog("泽德: 去吧!我们会毁了这里的一切!", 2.621f) };
                        case 11:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("杰克: 哈哈哈!真的很酷!", 4.959f) };
                        case 12:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 哦,太棒了!快离开这里，警察马上就来!", 3.38f) };
                        case 13:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("警察: 放下枪，举起手来!", 3.197f),
                                                                new DialogViewer.RecordDialog("泽德: 走吧!走吧!走吧!进去，否则他们会杀了我们!", 3.095f) };
                        case 14:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 加速!我知道一个地方，开车去加油站!", 2.925f) };
                        case 15:
                            // Three records, 3.166 + 2.906 + 5.02 = 11.092, with three D16 clips.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("杰克: 太酷了!", 3.166f),
                                                                new DialogViewer.RecordDialog("泽德: 我的手指在扳机上蹭了一下", 2.906f),
                                                                new DialogViewer.RecordDialog("泽德: 带我回家，我要准备我们计划的最后一部分。", 5.02f) };
                        case 16:
                            // One record at 6.18, where the first table splits this case into two
                            // records.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 你准备好会见马提尼了吗?开车去武器商店买把枪，然后来找我。", 6.18f) };
                        case 17:
                            // Five records, 2 + 4 + 3.818 + 1.507 + 5.603 = 16.928, against three
                            // ENG clips and six records in the first table.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 我找到了去工厂的路!", 2f),
                                                                new DialogViewer.RecordDialog("泽德: 我们要偷他的一辆卡车，和员工制服", 4f),
                                                                new DialogViewer.RecordDialog("泽德: 邀请他们在轨道上飞驰", 3.818f),
                                                                new DialogViewer.RecordDialog("杰克: 你有炸弹吗?", 1.507f),
                                                                new DialogViewer.RecordDialog("泽德: 是的，但是几分钟后就会爆炸，我们没有时间离开那里。", 5.603f) };
                        case 18:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 爬上那栋楼的屋顶掩护我!", 2.476f) };
                        case 19:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 杰克, 可以看见我吗?", 1.465f) };
                        case 20:
                            // Two records, 1.104 and 3.233 (4.337), with two D21 clips.
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("杰克: 是的，我能看见", 1.104f),
                                                                new DialogViewer.RecordDialog("泽德: 看，警卫挡住我的路，把他们带走!", 3.233f) };
                        case 21:
                            return new DialogViewer.RecordDialog[] { new DialogViewer.RecordDialog("泽德: 糟糕!杰克，开枪打死守卫!炸弹很快就会爆炸。", 4.695f) };
                    }
                    break;
            }
        }

        // Reached after any break, that is, for an unknown mission or dialog. PlayDialog treats
        // this null as nothing to play.
        return null;
    }

    /// <summary>
    /// Returns clip entries for the same (mission, dialog) pairs as GetDialog, from the RUS folder
    /// when StaticData.RUL is true and from ENG otherwise. The paths are written out in full rather
    /// than built by AudioPath.
    /// </summary>
    public static RecordDialogAudio[] GetDialogAudio(int mission, int dialog) {
        if (StaticData.RUL) {
            switch (mission) {
                case 0:
                    switch (dialog) {
                        case 0:
                            // Each entry is a path plus a flag; PlayDialogAudio reads the
                            // resulting audio, time and isNotPausing fields.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D1_S1", false) };
                        case 1:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D2_S1", false) };
                        case 2:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D3_S1", false) };
                        case 3:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D4_S1", false) };
                        case 4:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D5_S1", false) };
                        case 5:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D6_S1", false) };
                        case 6:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D7_S1", false) };
                        case 7:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D8_S1", false) };
                        case 8:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D9_S1", false) };
                        case 9:
                            // File numbers are one-based here, so case 9 loads the D10 file.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D10_S1", false) };
                        case 10:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D11_S1", false) };
                    }
                    break;
                case 1:
                    switch (dialog) {
                        case 0:
                            // Two clips, S1 and S2, played one after the other by PlayDialogAudio
                            // unless the first has isNotPausing set.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D1_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D1_S2", false) };
                        case 1:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D2_S1", false) };
                        case 2:
                            // The first clip passes an extra float, 3.979, between path and flag;
                            // the second uses the two-argument form.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D3_S1", 3.979f, false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D3_S2", false) };
                        case 3:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D4_S1", false) };
                        case 4:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D5_S1", false) };
                        case 5:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D6_S1", false) };
                        case 6:
                            // Five clips from the D7 set. The first and last pass 5.551 and 4.984,
                            // the same values as the first and fifth subtitle times of text case
                            // (1, 6).
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S1", 5.551f, false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S3", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S4", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S5", 4.984f, false) };
                        case 7:
                            // From this case on, file names no longer follow dialog + 1: case 7
                            // uses D7_S6, case 8 uses D7_S7 and S8, case 9 uses D8 and case 10
                            // uses D9.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S6", false) };
                        case 8:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S7", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S8", false) };
                        case 9:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D8_S1", false) };
                        case 10:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D9_S1", false) };
                    }
                    break;
                case 2:
                    switch (dialog) {
                        case 0:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D1_S1", false) };
                        case 1:
                            // Seven clips, with the third built with true as its flag, the only
                            // such entry in the RUS branch.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S3", true),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S4", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S5", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S6", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S7", false) };
                        case 2:
                            // Four clips, S1 to S4 of D3, one for each text record.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D3_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D3_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D3_S3", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D3_S4", false) };
                        case 3:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D4_S1", false) };
                        case 4:
                            // Three clips for a case whose text has a single record.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D5_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D5_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D5_S3", false) };
                        case 5:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D6_S1", false) };
                        case 6:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D7_S1", false) };
                        case 7:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D8_S1", false) };
                        case 8:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D9_S1", false) };
                        case 9:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D10_S1", false) };
                        case 10:
                            // Two clips, S1 and S2 of D11.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D11_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D11_S2", false)};
                        case 11:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D12_S1", false) };
                        case 12:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D13_S1", false) };
                        case 13:
                            // Two D14 clips, one for each text record.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D14_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D14_S2", false) };
                        case 14:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D15_S1", false) };
                        case 15:
                            // Three D16 clips, one for each text record.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D16_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D16_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D16_S3", false) };
                        case 16:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D17_S1", false) };
                        case 17:
                            // Three D18 clips for a text case with six records in the first table.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D18_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D18_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D18_S3", false) };
                        case 18:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D19_S1", false) };
                        case 19:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D20_S1", false) };
                        case 20:
                            // Two D21 clips, one for each text record.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D21_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D21_S2", false) };
                        case 21:
                            // The last RUS case. Mission 2 file numbers follow dialog + 1
                            // throughout, from D1 up to D22.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D22_S1", false) };
                    }
                    break;
            }
        } else {
            // The ENG branch mirrors the RUS one case for case, with the same file names under ENG
            // and no float arguments.
            switch (mission) {
                case 0:
                    switch (dialog) {
                        case 0:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D1_S1", false) };
                        case 1:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D2_S1", false) };
                        case 2:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D3_S1", false) };
                        case 3:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D4_S1", false) };
                        case 4:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D5_S1", false) };
                        case 5:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D6_S1", false) };
                        case 6:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D7_S1", false) };
                        case 7:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D8_S1", false) };
                        case 8:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D9_S1", false) };
                        case 9:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D10_S1", false) };
                        case 10:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D11_S1", false) };
                    }
                    break;
                case 1:
                    switch (dialog) {
                        case 0:
                            // Two clips, as in the RUS branch.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D1_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D1_S2", false) };
                        case 1:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D2_S1", false) };
                        case 2:
                            // Both clips use the two-argument form, so each clip's timing comes
                            // only from the entry itself.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D3_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D3_S2", false) };
                        case 3:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D4_S1", false) };
                        case 4:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D5_S1", false) };
                        case 5:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D6_S1", false) };
                        case 6:
                            // Five D7 clips, all in the two-argument form.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S3", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S4", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S5", false) };
                        case 7:
                            // The same D7_S6 numbering as in the RUS branch.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S6", false) };
                        case 8:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S7", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S8", false) };
                        case 9:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D8_S1", false) };
                        case 10:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D9_S1", false) };
                    }
                    break;
                case 2:
                    switch (dialog) {
                        case 0:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D1_S1", false) };
                        case 1:
                            // Seven clips, with S3 built with true, the only such entry in the ENG
                            // branch.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S3", true),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S4", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S5", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S6", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S7", false) };
                        case 2:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D3_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D3_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D3_S3", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D3_S4", false) };
                        case 3:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D4_S1", false) };
                        case 4:
                            // Three clips for a single text record, as in RUS.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D5_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D5_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D5_S3", false) };
                        case 5:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D6_S1", false) };
                        case 6:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D7_S1", false) };
                        case 7:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D8_S1", false) };
                        case 8:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D9_S1", false) };
                        case 9:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D10_S1", false) };
                        case 10:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D11_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D11_S2", false)};
                        case 11:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D12_S1", false) };
                        case 12:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D13_S1", false) };
                        case 13:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D14_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D14_S2", false) };
                        case 14:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D15_S1", false) };
                        case 15:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D16_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D16_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D16_S3", false) };
                        case 16:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D17_S1", false) };
                        case 17:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D18_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D18_S2", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D18_S3", false) };
                        case 18:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D19_S1", false) };
                        case 19:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D20_S1", false) };
                        case 20:
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D21_S1", false),
                                                            new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D21_S2", false) };
                        case 21:
                            // The last ENG case, index 21, loading D22.
                            return new RecordDialogAudio[] { new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D22_S1", false) };
                    }
                    break;
            }
        }

        // Null for unknown pairs; PlayDialogAudio treats null like an empty array.
        return null;
    }

    /// <summary>
    /// Schedules each clip on TimerController at a running offset, and the optional callback at the
    /// final offset.
    /// </summary>
    public static void PlayDialogAudio(RecordDialogAudio[] audios, Action callback = null, bool isMacro = false) {
        // With null or empty input, it logs and runs the callback at once, so the continuation
        // still happens when a pair has text but no audio.
        if (audios == null || audios.Length == 0) { Debug.Log("Empty Dialog"); if (callback != null) callback(); return; }

        float time = 0;
        for (int i = 0; i < audios.Length; i++) {
            // The local is declared inside the loop body, so each lambda captures its own clip
            // rather than the last one.
            AudioClip clip = audios[i].audio;
            TimerController.Instance.AddTimer(time, () => {
                // The player position is read when the timer fires, so the sound plays wherever
                // the player object is then. isMacro passes 4 instead of 0 as the last argument.
                AudioController.PlaySoundAtPosition(clip, CurrentPlayer.CurrentObjectPlayerControl.position, isMacro ? 4 : 0);
            }, isMacro);
            // A clip with isNotPausing set does not push the offset, so the next clip starts with
            // it. For times 2, 3, 4 with only the second flagged, the offsets are 0, 2, 2 and the
            // callback comes at 6.
            if (!audios[i].isNotPausing)
                time += audios[i].time;
        }

        // The callback timer is added without the isMacro argument, unlike the clip timers.
        if (callback != null)
            TimerController.Instance.AddTimer(time, callback);
    }

    /// <summary>
    /// Plays one clip at the player's current position with the default last argument.
    /// </summary>
    static void PlayAudio(AudioClip clip) {
        AudioController.PlaySoundAtPosition(clip, CurrentPlayer.CurrentObjectPlayerControl.position); }

    /// <summary>
    /// Plays one dialog: audio from GetDialogAudio and subtitles from GetDialog for the same
    /// zero-based pair.
    /// </summary>
    public static void PlayDialog(int mission, int dialog, Action callback = null, bool isMacro = false) {
        DialogViewer.RecordDialog[] records = GetDialog(mission, dialog);
        // An unknown pair returns here, before any audio is scheduled, so the callback never runs.
        if (records == null) return;

        // Audio is scheduled first, and the callback rides on the audio timeline; the subtitle
        // times do not delay it.
        PlayDialogAudio(GetDialogAudio(mission, dialog), callback, isMacro);

        // Flattens the records into parallel arrays, so texts[j] and times[j] always come from the
        // same record.
        int count = records.Length;
        string[] texts = new string[count];
        float[] times = new float[count];
        for (int j = 0; j < count; j++) {
            texts[j] = records[j].text;
            times[j] = records[j].time;
        }
        DialogViewer.I.ManualShow(texts, times, isMacro);
    }
}
