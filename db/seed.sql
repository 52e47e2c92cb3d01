-- Settings, image sizes and the administrator (password admin123, as Command.EncryptString stores it).
INSERT INTO config (Id, Value) VALUES
    ('EmailSite', 'contact@miretec.example'),
    ('PhoneSite', '0900 000 000'),
    ('SeoDescription', 'MireTec'),
    ('Message', ''),
    ('Logo', ''),
    ('EmailSend', 'noreply@miretec.example'),
    ('PasswordEmail', ''),
    ('Port', '25'),
    ('Protocol', 'smtp'),
    ('Server', 'localhost'),
    ('Title', 'MireTec');

INSERT INTO imageconfig (Key, Module, Width, Height, IsRatio) VALUES
    ('thumb', 'news', 150, 100, true),
    ('medium', 'news', 400, 300, true),
    ('large', 'news', 800, 600, true),
    ('thumb', 'slider', 200, 80, false),
    ('medium', 'slider', 600, 240, false),
    ('large', 'slider', 1200, 480, false),
    ('thumb', 'product', 120, 120, true),
    ('medium', 'product', 300, 300, true),
    ('large', 'product', 700, 700, true);

INSERT INTO users (Username, Password, FirstName, LastName, Email, LanguageAbbreviation) VALUES
    ('admin', 'pl/kl+jpi8shdgZ48ORb4g==', 'Quản trị', 'MireTec', 'contact@miretec.example', 'vi-VN');
