-- The game's config tables (cfg_*), as the game queries them: SELECT * FROM <table> WHERE <the game's condition>.
-- Array columns hold JSON text. Rows are inserted in ascending Id order (the game relies on table order).

-- 学校等级: limit = [0, 升到本级所需声望], consume = [1, 从本级升级的花费], theatre = 看戏奖励 [最小, 最大),
-- student_weight = 普通/中庸/精英 权重 (和为 10), reword = 升到本级的奖励说明 "标题#数值". 第 6 行为最高级之后的占位行, 不可达到.
CREATE TABLE cfg_school (
    Id INTEGER PRIMARY KEY,
    theatre TEXT NOT NULL,
    student_weight TEXT NOT NULL,
    consume TEXT NOT NULL,
    "limit" TEXT NOT NULL,
    reword TEXT NOT NULL
);
INSERT INTO cfg_school (Id, theatre, student_weight, consume, "limit", reword) VALUES
(1, '[500,1000]',  '[7,2,1]', '[1,5000]',  '[0,0]',          '["学堂等级上限#1级","优秀学生几率#30%","看戏奖励#500~1000"]'),
(2, '[800,1500]',  '[6,3,1]', '[1,10000]', '[0,10]',         '["学堂等级上限#2级","优秀学生几率#40%","看戏奖励#800~1500"]'),
(3, '[1200,2000]', '[5,3,2]', '[1,20000]', '[0,50]',         '["学堂等级上限#3级","优秀学生几率#50%","看戏奖励#1200~2000"]'),
(4, '[1600,2800]', '[4,4,2]', '[1,40000]', '[0,150]',        '["学堂等级上限#4级","优秀学生几率#60%","看戏奖励#1600~2800"]'),
(5, '[2000,3500]', '[3,4,3]', '[1,80000]', '[0,400]',        '["学堂等级上限#5级","优秀学生几率#70%","看戏奖励#2000~3500"]'),
(6, '[2000,3500]', '[3,4,3]', '[1,0]',     '[0,2147483647]', '["已达最高等级"]');

-- 学堂等级: consume = [1, 从本级升级的花费], school_lv = 升到本级所需学校等级, tuition = 每名学生每堂课学费,
-- reword = 升到本级的奖励 [2 声望 / 1 金元宝, 数量], culture_exp = 每堂课文化经验, time = 一堂课的秒数. 第 6 行为占位行, 不可达到.
CREATE TABLE cfg_classculture (
    Id INTEGER PRIMARY KEY,
    consume TEXT NOT NULL,
    school_lv INTEGER NOT NULL,
    tuition INTEGER NOT NULL,
    student_lv INTEGER NOT NULL,
    reword TEXT NOT NULL,
    culture_exp REAL NOT NULL,
    time REAL NOT NULL
);
INSERT INTO cfg_classculture (Id, consume, school_lv, tuition, student_lv, reword, culture_exp, time) VALUES
(1, '[1,3000]',  1,   100, 2,  '[1,0]',  10, 60),
(2, '[1,8000]',  2,   150, 4,  '[2,10]', 12, 90),
(3, '[1,15000]', 3,   200, 6,  '[2,20]', 15, 120),
(4, '[1,30000]', 4,   300, 8,  '[2,40]', 18, 150),
(5, '[1,50000]', 5,   400, 10, '[2,60]', 20, 180),
(6, '[1,0]',     999, 400, 10, '[2,0]',  20, 180);

-- 学堂物品: goods_type = 商店分组 (组名取组内第一行的 goods_name), goods_place = 教室位置 1..18
-- (课桌只放在 1,2,3,5,6,7,10,11,12,14,15,16), reword = [2 声望 / 3 学费, 数量], limit = 所需学堂等级, consume = [1, 价格].
CREATE TABLE cfg_roomculture (
    Id INTEGER PRIMARY KEY,
    goods_name TEXT NOT NULL,
    goods_picture TEXT NOT NULL,
    goods_type INTEGER NOT NULL,
    goods_level INTEGER NOT NULL,
    goods_place INTEGER NOT NULL,
    reword TEXT NOT NULL,
    "limit" INTEGER NOT NULL,
    consume TEXT NOT NULL,
    goods_describe TEXT NOT NULL,
    fix_zoom REAL NOT NULL,
    class_zoom REAL NOT NULL
);
INSERT INTO cfg_roomculture (Id, goods_name, goods_picture, goods_type, goods_level, goods_place, reword, "limit", consume, goods_describe, fix_zoom, class_zoom) VALUES
(1,  '课桌',     'kezhuo_01',  1, 1, 1,  '[2,5]',  1, '[1,1000]',  '一张结实的木课桌，学生可以坐下读书。', 1, 1),
(2,  '松木课桌', 'kezhuo_02',  1, 1, 2,  '[2,5]',  1, '[1,1200]',  '松木做的课桌，又轻又稳。', 1, 1),
(3,  '杉木课桌', 'kezhuo_03',  1, 1, 3,  '[2,6]',  1, '[1,1500]',  '杉木做的课桌，桌面平整好写字。', 1, 1),
(4,  '柏木课桌', 'kezhuo_04',  1, 1, 5,  '[2,6]',  1, '[1,1500]',  '柏木做的课桌，带着淡淡的木香。', 1, 1),
(5,  '榆木课桌', 'kezhuo_05',  1, 2, 6,  '[2,8]',  2, '[1,2500]',  '榆木做的课桌，用上十年也不坏。', 1, 1),
(6,  '樟木课桌', 'kezhuo_06',  1, 2, 7,  '[2,8]',  2, '[1,3000]',  '樟木做的课桌，书本不怕虫蛀。', 1, 1),
(7,  '楠木课桌', 'kezhuo_07',  1, 2, 10, '[2,10]', 2, '[1,3500]',  '楠木做的课桌，坐着读书更安心。', 1, 1),
(8,  '雕花课桌', 'kezhuo_08',  1, 2, 11, '[2,10]', 2, '[1,4000]',  '桌边雕着花纹，看着就体面。', 1, 1),
(9,  '漆木课桌', 'kezhuo_09',  1, 3, 12, '[2,12]', 3, '[1,5000]',  '刷了红漆的课桌，光亮又好看。', 1, 1),
(10, '檀木课桌', 'kezhuo_10',  1, 3, 14, '[2,12]', 3, '[1,6000]',  '檀木做的课桌，香气能让人静心。', 1, 1),
(11, '红木课桌', 'kezhuo_11',  1, 3, 15, '[2,15]', 3, '[1,7000]',  '上好的红木课桌，学生都抢着坐。', 1, 1),
(12, '紫檀课桌', 'kezhuo_12',  1, 3, 16, '[2,15]', 3, '[1,8000]',  '最好的紫檀课桌，是学堂的门面。', 1, 1),
(13, '黑板',     'heiban_01',  2, 1, 17, '[2,10]', 1, '[1,2000]',  '先生写字讲课用的黑板。', 1, 1),
(14, '青石黑板', 'heiban_02',  2, 2, 17, '[2,15]', 2, '[1,4500]',  '青石磨成的黑板，写字清楚。', 1, 1),
(15, '描金黑板', 'heiban_03',  2, 3, 17, '[2,25]', 3, '[1,9000]',  '边框描了金的黑板，十分气派。', 1, 1),
(16, '紫檀黑板', 'heiban_04',  2, 4, 17, '[2,40]', 4, '[1,16000]', '紫檀木框的大黑板，远近闻名。', 1, 1),
(17, '讲桌',     'jiangzhuo_01', 3, 1, 18, '[3,10]', 1, '[1,1500]',  '先生讲课用的桌子，学费可以多收一些。', 1, 1),
(18, '雕花讲桌', 'jiangzhuo_02', 3, 2, 18, '[3,20]', 2, '[1,5000]',  '雕花的讲桌，先生讲课更有底气。', 1, 1),
(19, '红木讲桌', 'jiangzhuo_03', 3, 4, 18, '[3,30]', 4, '[1,12000]', '红木讲桌，家长看了都愿意多交学费。', 1, 1),
(20, '紫檀讲桌', 'jiangzhuo_04', 3, 5, 18, '[3,50]', 5, '[1,20000]', '紫檀讲桌，名师才配得上。', 1, 1),
(21, '书架',     'shujia_01',  4, 1, 4,  '[2,8]',  1, '[1,1200]',  '放书的木架子，书多了学堂才像样。', 1, 1),
(22, '竹书架',   'shujia_02',  4, 2, 4,  '[2,12]', 2, '[1,3500]',  '竹子编的书架，能放下很多书。', 1, 1),
(23, '楠木书架', 'shujia_03',  4, 3, 4,  '[2,20]', 3, '[1,7500]',  '楠木书架，摆满了经史子集。', 1, 1),
(24, '藏书阁架', 'shujia_04',  4, 5, 4,  '[2,45]', 5, '[1,18000]', '高大的书阁，藏书千卷。', 1, 1),
(25, '盆栽',     'penzai_01',  5, 1, 8,  '[2,3]',  1, '[1,500]',   '一盆绿油油的小草，看着舒服。', 1, 1),
(26, '兰花',     'penzai_02',  5, 2, 8,  '[2,10]', 2, '[1,2500]',  '一盆兰花，清香满屋。', 1, 1),
(27, '松树盆景', 'penzai_03',  5, 3, 8,  '[2,18]', 3, '[1,6000]',  '小小的松树盆景，四季常青。', 1, 1),
(28, '梅花盆景', 'penzai_04',  5, 4, 8,  '[2,30]', 4, '[1,12000]', '一盆梅花，寓意学子不怕苦寒。', 1, 1),
(29, '灯笼',     'denglong_01', 6, 1, 9,  '[2,5]',  1, '[1,800]',   '红灯笼挂起来，学堂更热闹。', 1, 1),
(30, '纱灯',     'denglong_02', 6, 2, 9,  '[3,10]', 2, '[1,3000]',  '纱做的灯，晚上读书也亮堂。', 1, 1),
(31, '宫灯',     'denglong_03', 6, 4, 9,  '[2,35]', 4, '[1,10000]', '精美的宫灯，来往的人都要看一眼。', 1, 1),
(32, '字画',     'zihua_01',   7, 2, 13, '[2,12]', 2, '[1,3000]',  '一幅写着勤学的字，挂在墙上提醒学生。', 1, 1),
(33, '山水画',   'zihua_02',   7, 3, 13, '[2,22]', 3, '[1,8000]',  '一幅山水画，让学堂多了几分雅气。', 1, 1),
(34, '名家书法', 'zihua_03',   7, 4, 13, '[2,38]', 4, '[1,14000]', '名家写的书法，十分难得。', 1, 1),
(35, '孔子像',   'zihua_04',   7, 5, 13, '[2,60]', 5, '[1,20000]', '至圣先师像，读书人见了都要拜一拜。', 1, 1);

-- 对话: talk_type 1 学堂门口招生的先生, 2 门口走过的学生, 3 课堂上抗议的学生, 4 育婴室, 5 菜园,
-- 10 地图上走动的人, 11 学生的自我介绍 (按 Id 存进学生数据). "|n" 换行, "|u" 全角空格.
CREATE TABLE cfg_talk (
    Id INTEGER PRIMARY KEY,
    talk_type INTEGER NOT NULL,
    talk TEXT NOT NULL
);
INSERT INTO cfg_talk (Id, talk_type, talk) VALUES
(1,  1,  '学堂招生啦！|n读书识字，将来有出息！'),
(2,  1,  '走过路过别错过，学堂开课啦！'),
(3,  1,  '小兄弟，来学堂念书吧，先生教得可好了！'),
(4,  1,  '读书明理，学费公道，快来报名！'),
(5,  1,  '今天报名，明天就能上课！'),
(6,  1,  '识文断字不吃亏，进来看看吧！'),
(7,  2,  '听说这家学堂的先生很有学问。'),
(8,  2,  '今天的功课我还没背熟呢。'),
(9,  2,  '放学后一起去河边玩吧！'),
(10, 2,  '我娘说读书才有出路。'),
(11, 2,  '先生今天会不会考我们？'),
(12, 2,  '这学堂看着真气派！'),
(13, 3,  '先生，我不想背书了！'),
(14, 3,  '这也太难了，能不能少抄几遍？'),
(15, 3,  '凭什么他能坐窗边？'),
(16, 3,  '肚子饿了，|n我要回家吃饭！'),
(17, 3,  '天这么热，能不能早点下学？'),
(18, 3,  '功课太多啦，写不完！'),
(19, 4,  '乖乖，不哭不哭。'),
(20, 4,  '宝宝该喝米汤啦。'),
(21, 4,  '慢慢爬，小心别摔着了。'),
(22, 4,  '睡吧睡吧，睡醒了长高高。'),
(23, 4,  '这孩子笑起来真好看！'),
(24, 4,  '尿布该换了，快拿干净的来。'),
(25, 5,  '今年的白菜长得真好！'),
(26, 5,  '该浇水了，别把苗晒蔫了。'),
(27, 5,  '这些萝卜再过几天就能拔了。'),
(28, 5,  '拔草拔得腰都酸了。'),
(29, 5,  '种瓜得瓜，种豆得豆。'),
(30, 5,  '虫子又来啃菜叶了！'),
(31, 10, '这学堂越办越好了。'),
(32, 10, '今天天气真不错。'),
(33, 10, '我家孩子也该上学了。'),
(34, 10, '厨房飘来好香的味道！'),
(35, 10, '听说学堂又添了新桌椅。'),
(36, 10, '走快点，要迟到了！'),
(37, 11, '我爱读书，将来想考个状元。'),
(38, 11, '我最喜欢算术，算账可快了。'),
(39, 11, '我家里种地，我想识字记账。'),
(40, 11, '我会写毛笔字，请先生多指教！'),
(41, 11, '我胆子小，可我很用功。'),
(42, 11, '我想学好本事，让爹娘过上好日子。'),
(43, 11, '我力气大，干活读书都不怕！');

-- 姓名: name_type 2 = 姓, 1 = 名; 全名 = 姓 + 名.
CREATE TABLE cfg_name (
    name_type INTEGER NOT NULL,
    name TEXT NOT NULL
);
INSERT INTO cfg_name (name_type, name) VALUES
(2, '王'), (2, '李'), (2, '张'), (2, '刘'), (2, '陈'), (2, '杨'), (2, '赵'), (2, '黄'),
(2, '周'), (2, '吴'), (2, '徐'), (2, '孙'), (2, '胡'), (2, '朱'), (2, '高'), (2, '林'),
(2, '何'), (2, '郭'), (2, '马'), (2, '罗'), (2, '梁'), (2, '宋'), (2, '郑'), (2, '谢'),
(1, '子轩'), (1, '浩然'), (1, '文博'), (1, '明远'), (1, '小宝'), (1, '大壮'), (1, '书言'), (1, '志成'),
(1, '嘉乐'), (1, '德才'), (1, '守仁'), (1, '长生'), (1, '福贵'), (1, '学文'), (1, '云飞'), (1, '少安'),
(1, '承志'), (1, '思源'), (1, '天佑'), (1, '景行'), (1, '墨林'), (1, '春生');

-- 学生资质: student_level 1 普通, 2 中庸, 3 精英; skill_weight = 从 high_skill 取值的属性个数,
-- low_skill / high_skill = 属性取值范围 [最小, 最大), talent_num = 天赋个数.
CREATE TABLE cfg_studentskill (
    student_level INTEGER NOT NULL,
    skill_weight INTEGER NOT NULL,
    low_skill TEXT NOT NULL,
    high_skill TEXT NOT NULL,
    talent_num INTEGER NOT NULL
);
INSERT INTO cfg_studentskill (student_level, skill_weight, low_skill, high_skill, talent_num) VALUES
(1, 1, '[1,4]', '[4,6]', 1),
(2, 2, '[2,5]', '[4,7]', 2),
(3, 3, '[3,6]', '[5,8]', 3);

-- 天赋等级: culture_exp = 达到本级所需的累计文化经验.
CREATE TABLE cfg_studentexp (
    Id INTEGER PRIMARY KEY,
    culture_exp REAL NOT NULL
);
INSERT INTO cfg_studentexp (Id, culture_exp) VALUES
(1, 20), (2, 50), (3, 90), (4, 140), (5, 200),
(6, 270), (7, 350), (8, 440), (9, 540), (10, 650);

-- 课堂事件 (event_scene 1 教室, event_type 1 随机事件): Id 1 抗议说话, 2 上厕所, 3 打瞌睡, 4 吃东西, 5 提问 (须在最后);
-- event_reword 1 = 金元宝, event_rewordnum = [最小, 最大), disapper_time = 自动结束秒数, -1 = 不会自动结束.
CREATE TABLE cfg_event (
    Id INTEGER PRIMARY KEY,
    event_scene INTEGER NOT NULL,
    event_type INTEGER NOT NULL,
    event_weight INTEGER NOT NULL,
    event_reword INTEGER NOT NULL,
    event_rewordnum TEXT NOT NULL,
    disapper_time INTEGER NOT NULL
);
INSERT INTO cfg_event (Id, event_scene, event_type, event_weight, event_reword, event_rewordnum, disapper_time) VALUES
(1, 1, 1, 30, 1, '[10,30]', 5),
(2, 1, 1, 20, 1, '[10,30]', 8),
(3, 1, 1, 20, 1, '[20,40]', -1),
(4, 1, 1, 20, 1, '[20,40]', -1),
(5, 1, 1, 10, 1, '[30,60]', 10);

-- 课堂问题 (question_type 1): answer_a 第一个是正确答案, 显示时会打乱.
CREATE TABLE cfg_question (
    question_type INTEGER NOT NULL,
    talk TEXT NOT NULL,
    answer_a TEXT NOT NULL
);
INSERT INTO cfg_question (question_type, talk, answer_a) VALUES
(1, '人之初，下一句是什么？',       '["性本善","性相近","习相远","苟不教"]'),
(1, '学而时习之，下一句是什么？',   '["不亦说乎","温故而知新","有朋自远方来"]'),
(1, '床前明月光，下一句是什么？',   '["疑是地上霜","白日依山尽","春眠不觉晓","锄禾日当午"]'),
(1, '三七得几？',                   '["二十一","二十四","十八","二十七"]'),
(1, '五十加五十是多少？',           '["一百","九十","一百一十","八十"]'),
(1, '老秤一斤是几两？',             '["十六两","十两","十二两","八两"]'),
(1, '一天有几个时辰？',             '["十二个","十个","二十四个","八个"]'),
(1, '一年有几个季节？',             '["四个","三个","五个","六个"]'),
(1, '二十四节气里，排在最前的是哪个？', '["立春","立夏","立秋","立冬"]'),
(1, '孔融让给哥哥的是什么？',       '["梨","桃","枣","杏"]'),
(1, '天干一共有几个？',             '["十个","十二个","八个"]'),
(1, '一尺等于几寸？',               '["十寸","八寸","十二寸","五寸"]');

-- 引导任务: task_type 1 拥有物品 (task_goods = [1, 物品 Id]), 2 学生人数, 3 上课次数, 4 学校等级, 5 学堂等级 (class_lv = [1, 等级]);
-- task_reward = [1 金元宝, 数量]. 任务 Id 必须连续; taskId 达到行数时任务结束, 所以最后一行永远不会显示.
CREATE TABLE cfg_guidetask (
    Id INTEGER PRIMARY KEY,
    task_type INTEGER NOT NULL,
    task_describe TEXT NOT NULL,
    task_reward TEXT NOT NULL,
    task_goods TEXT NOT NULL,
    student_num INTEGER NOT NULL,
    study_num INTEGER NOT NULL,
    school_lv INTEGER NOT NULL,
    class_lv TEXT NOT NULL
);
INSERT INTO cfg_guidetask (Id, task_type, task_describe, task_reward, task_goods, student_num, study_num, school_lv, class_lv) VALUES
(1, 1, '购买一张课桌',     '[1,1000]', '[1,1]',  0, 0, 0, '[0,0]'),
(2, 2, '招收3名学生',      '[1,1500]', '[0,0]',  3, 0, 0, '[0,0]'),
(3, 3, '上1堂课',          '[1,2000]', '[0,0]',  0, 1, 0, '[0,0]'),
(4, 1, '购买一块黑板',     '[1,2000]', '[1,13]', 0, 0, 0, '[0,0]'),
(5, 4, '把学校升到2级',    '[1,3000]', '[0,0]',  0, 0, 2, '[0,0]'),
(6, 5, '把学堂升到2级',    '[1,3000]', '[0,0]',  0, 0, 0, '[1,2]'),
(7, 3, '上2堂课',          '[1,5000]', '[0,0]',  0, 2, 0, '[0,0]'),
-- 结尾行: 不会显示, 只用来让上面的任务都能显示.
(8, 2, '招收6名学生',      '[1,1000]', '[0,0]',  6, 0, 0, '[0,0]');
